/*
 * Loads a character-name table that has one column per language, and keeps only the column for the
 * current localization language, keyed by character ID. The column is found by reflection on
 * CharacterNameDataCSV's property names. English is the fallback when the language has no matching
 * column.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using tangent.gamelib.localization;

namespace tangent.callerel.data {
	public class CharacterNameData {
		public int CharacterID;

		public string Name;
		public CharacterNameData(int nId, string strName) {
			CharacterID = nId;
			Name = strName;
		}
	}

	public class CharacterNameDataCSV : CSV2ClassBase {
		public int CharacterID { get; private set; }
		public string Korean { get; private set; }
		public string English { get; private set; }
		public string Japanese { get; private set; }
		public string ChineseSimplified { get; private set; }
		public string ChineseTraditional { get; private set; }

		public string German { get; private set; }
		public string Italian { get; private set; }
		public string Spanish { get; private set; }
		public string French { get; private set; }
		public string Indonesian { get; private set; }
		public string Portuguese { get; private set; }
		public string Vietnamese { get; private set; }
		public string Turkish { get; private set; }
		public string Thai { get; private set; }
		public string Russian { get; private set; }
		public string Hindi { get; private set; }
	}

	public class CharacterNameManager : DataLoader {
		private static CharacterNameManager s_objSingleton = null;

		/// <summary>
		/// Null until SetData loads at least one row, so GetCharacterName called before then throws
		/// NullReferenceException.
		/// </summary>
		private Dictionary<int, CharacterNameData> m_CharacterNameDatas;

		private const string DEFAULT_LANGUAGE = "English";

		public static CharacterNameManager Instance {
			get {
				if (s_objSingleton == null) {
					s_objSingleton = new CharacterNameManager();
				}

				return s_objSingleton;
			}
		}

		public override void DataClear() {
			if (m_CharacterNameDatas != null)
				m_CharacterNameDatas.Clear();
		}

		public override void SetData(string strCSV) {
			Debug.Log("Character Name Loaded : " + strCSV);
			CSV2Class<CharacterNameDataCSV> csv = new CSV2Class<CharacterNameDataCSV>();
			csv.Load(strCSV);

			List<CharacterNameDataCSV> AllCSV = csv.All;
			// An empty table leaves the previously loaded dictionary in place.
			if (AllCSV.Count > 0) {
				string strOsLanguage = LocalizationManager.Instance.Language;
		
				// The match ignores case, so a language text of "japanese" selects the Japanese
				// property.
				PropertyInfo pi = typeof(CharacterNameDataCSV).GetProperty(strOsLanguage, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
				if (pi == null) {
					Debug.Log("There's no available string data for system language : " + strOsLanguage);
					pi = typeof(CharacterNameDataCSV).GetProperty(DEFAULT_LANGUAGE, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
				}
				if (pi == null) {
					Debug.LogError("There's no available string data for default language : " + DEFAULT_LANGUAGE);
					// Debug.Break pauses the player in the editor but does not stop this method.
					Debug.Break();
				}

				m_CharacterNameDatas = new Dictionary<int, CharacterNameData>();
				foreach(var csvData in AllCSV) {
					CharacterNameData csvNameData = new CharacterNameData(csvData.CharacterID, pi.GetValue(csvData, null) as string);
					// When a character ID appears more than once, the later row's name replaces
					// the earlier one.
					m_CharacterNameDatas[csvNameData.CharacterID] =  new CharacterNameData(csvNameData.CharacterID, csvNameData.Name);
				}
				
			}
		}
		/// <summary>
		/// Returns null for an ID that the table does not contain.
		/// </summary>
		public string GetCharacterName(int nId) {
			if (m_CharacterNameDatas.ContainsKey(nId)) {
				return m_CharacterNameDatas[nId].Name;
			}
			else
				return null;
		}
	}

}
