/*
 * Holds per-character rows with a voice pitch, loaded into a singleton list that SetData replaces
 * and DataClear empties.
 */
using System.Collections.Generic;
using UnityEngine;

namespace tangent.callerel.data
{
	public class CharacterData : CSV2ClassBase {
		public int CharacterID { get; private set; }
		public float VoicePitch { get; private set; }
	}

	public class CharacterDataManager : DataLoader
	{
		private static CharacterDataManager s_objSingleton = null;
 
		private List<CharacterData>			m_aCharacterData = new List<CharacterData>();
    
		// Constructor
		private CharacterDataManager() {
		}
		
		// to access this class on another class
		public static CharacterDataManager Instance {
			get {
				if (s_objSingleton == null) {
					s_objSingleton = new CharacterDataManager();
				}
 
				return s_objSingleton;
			}
		}

		public List<CharacterData> CharacterDataArray { get { return m_aCharacterData; } }
		
		public override void SetData(string strCSV)
		{
			Debug.Log("Character Data Loaded : " + strCSV);
			CSV2Class<CharacterData> csv = new CSV2Class<CharacterData>();
			csv.Load(strCSV);
			
			// This replaces the list object, so a list obtained earlier from CharacterDataArray
			// keeps the old rows.
			m_aCharacterData = csv.All;
		}

		public override void DataClear()
		{
			// Empties the current list in place, so any held reference from CharacterDataArray
			// becomes empty too.
			if (m_aCharacterData != null)
				m_aCharacterData.Clear();
		}
	}
}
