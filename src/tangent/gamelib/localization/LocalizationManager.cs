/*
 * Holds localized phrases in a lazily created singleton: languages hold categories and categories
 * hold phrases keyed by id. Categories are registered on the manager and copied into every
 * language, whether that language is added before or after, so AddCategory and AddLanguage may
 * come in either order. AddTextPhrase drops text for a language or category that does not exist
 * yet. Lookups go through the current language picked by SetLanguage, which tells
 * OnLanguageChanged subscribers to fetch their phrases again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace tangent.gamelib.localization
{
	public class LocalizationManager
	{
		public class LocalizationLanguage
		{
			private class LocalizationCategory
			{
				private readonly string m_id;
				private Dictionary<string, LocalizationPhrase> m_phraseList = new Dictionary<string, LocalizationPhrase>();

				public LocalizationCategory(string _id)
				{
					m_id = _id;
				}

				public string Id { get { return m_id; } }

				public void AddTextPhrase(string _idPhrase, string _text)
				{
					// Replaces any phrase already stored under the same id. Text phrases carry no
					// object, so components that read Object get null from them.
					m_phraseList[_idPhrase] = new LocalizationPhrase(_text, null);
				}

				public string[] GetPhraseIdList()
				{
					// Makes one slot more than the phrase count so the random marker sits at index
					// 0. For example, phrases a and b give [Random], a, b.
					string[] arrPhraseId = new string[m_phraseList.Count + 1];
					arrPhraseId[0] = PHRASE_ID_RANDOM;
					Array.Copy(m_phraseList.Keys.ToArray(), 0, arrPhraseId, 1, m_phraseList.Count);
					return arrPhraseId;
				}

				public LocalizationPhrase GetRandomPhrase()
				{
					if (m_phraseList.Count == 0) return null;

					// Picks an index from 0 to Count-1 and returns the phrase at that position in
					// the dictionary's enumeration order.
					return m_phraseList.ElementAt(new System.Random().Next(0, m_phraseList.Count)).Value;
				}

				public LocalizationPhrase GetPhrase(string _idPhrase)
				{
					if (_idPhrase == null) return null;

					LocalizationPhrase phrase = null;
					m_phraseList.TryGetValue(_idPhrase, out phrase);

					return phrase;
				}
			}

			private readonly string m_name;
			private Dictionary<string, LocalizationCategory> m_categoryList = new Dictionary<string, LocalizationCategory>();

			public LocalizationLanguage(string _name)
			{
				m_name = _name;
			}

			public string Name { get { return m_name; } }

			public void AddCategory(string _idCategory)
			{
				// A repeated category id is ignored, so phrases already added under it are kept.
				if (m_categoryList.ContainsKey(_idCategory) == true) return;
                m_categoryList[_idCategory] = new LocalizationCategory(_idCategory);
			}

			public void AddTextPhrase(string _idCategory, string _idPhrase, string _text)
			{
				LocalizationCategory category = null;
				// Text for a category this language lacks is dropped without error.
				if (m_categoryList.TryGetValue(_idCategory, out category) == true)
				{
					category.AddTextPhrase(_idPhrase, _text);
				}
			}

			public string[] GetCategoryIdList()
			{
				return m_categoryList.Keys.ToArray();
			}

			public string[] GetPhraseIdList(string _idCategory)
			{
				LocalizationCategory category = null;
				if (m_categoryList.TryGetValue(_idCategory, out category) == true)
				{
					return category.GetPhraseIdList();
				}
				return null;
			}

			public LocalizationPhrase GetRandomPhrase(string _idCategory)
			{
				if (_idCategory == null) return null;

				LocalizationCategory category = null;
				if (m_categoryList.TryGetValue(_idCategory, out category) == true)
				{
					return category.GetRandomPhrase();
				}
				return null;
			}

			public LocalizationPhrase GetPhrase(string _idCategory, string _idPhrase)
			{
				if (_idCategory == null || _idPhrase == null) return null;

				LocalizationCategory category = null;
				if (m_categoryList.TryGetValue(_idCategory, out category) == true)
				{
					return category.GetPhrase(_idPhrase);
				}
				return null;
			}
		}

		private const string LANGUAGE_ID_SYSTEM = "[System Language]";
		private const string LANGUAGE_DEFAULT = "English";
		private const string PHRASE_ID_RANDOM = "[Random]";

		private static LocalizationManager s_objSingleton = null;
		private static LocalizationManager s_objSingletonForEditor = null;
		
		private LocalizationLanguage m_currentLanguage = null;
		private Dictionary<string, LocalizationLanguage> m_languageList = new Dictionary<string, LocalizationLanguage>();
		public System.Action OnLanguageChanged;

		private HashSet<string> m_categoryList = new HashSet<string>();

		private LocalizationManager() { }

		public static LocalizationManager Instance
		{
			get
			{
				if (s_objSingleton == null) s_objSingleton = new LocalizationManager();
				return s_objSingleton;
			}
		}

		public string Language
		{
			get
			{
				// With no current language, either never set or reset by Clear, the English
				// default name is reported even if no such language was added.
				if (m_currentLanguage == null) return LANGUAGE_DEFAULT;

				return m_currentLanguage.Name;
			}
		}

		/// <summary>
		/// Subscribers to OnLanguageChanged stay attached and the event is not raised, so
		/// components keep their last phrase until the next SetLanguage.
		/// </summary>
		public void Clear()
		{
			m_languageList.Clear();
			m_currentLanguage = null;
			m_categoryList.Clear();
		}

		public void SetLanguage(string _languageName)
		{
			LocalizationLanguage language = null;
			// An unknown name falls back to the language registered as ChineseSimplified. If that
			// is missing too, the current language becomes null and every lookup returns null. A
			// null name makes TryGetValue throw.
			if (m_languageList.TryGetValue(_languageName, out language) == false)
			{
				m_languageList.TryGetValue("ChineseSimplified", out language);
			}

			m_currentLanguage = language;

			// Raised after every call, including a fallback or a null result.
			if (OnLanguageChanged != null) OnLanguageChanged();
		}

		public void AddLanguage(string _languageName)
		{
			LocalizationLanguage language = new LocalizationLanguage(_languageName);
			foreach (string idCategory in m_categoryList)
			{
				language.AddCategory(idCategory);
			}

			// Re-adding an existing name replaces that language with an empty one and discards its
			// phrases.
			m_languageList[_languageName] = language;
		}

		public string[] GetLanguageList()
		{
			return m_languageList.Keys.ToArray();
		}

		public LocalizationLanguage GetLanguageInfo(string _language)
		{
			if (m_languageList.ContainsKey(_language))
			{
				return m_languageList[_language];
			}
			return null;
		}

		public string[] GetCategoryIdList()
		{
			if (m_currentLanguage != null)
			{
				return m_currentLanguage.GetCategoryIdList();
			}
			return null;
		}

		public string[] GetPhraseIdList(string _idCategory)
		{
			if (m_currentLanguage != null)
			{
				return m_currentLanguage.GetPhraseIdList(_idCategory);
			}
			return null;
		}

		public LocalizationPhrase GetRandomPhrase(string _idCategory)
		{
			if (_idCategory == null) return null;

			if (m_currentLanguage != null)
			{
				return m_currentLanguage.GetRandomPhrase(_idCategory);
			}
			return null;
		}

		public LocalizationPhrase GetPhrase(string _idCategory, string _idPhrase)
		{
			if (_idCategory == null || _idPhrase == null) return null;

			// The random marker that GetPhraseIdList lists first is routed to a random phrase of
			// the category instead of a lookup.
			if (PHRASE_ID_RANDOM.Equals(_idPhrase))
			{
				return GetRandomPhrase(_idCategory);
			}

			if (m_currentLanguage != null)
			{
				return m_currentLanguage.GetPhrase(_idCategory, _idPhrase);
			}
			return null;
		}

		public LocalizationPhrase GetPhrase_Language(string _idCategory, string _idPhrase, string _language)
		{
			if (_idCategory == null || _idPhrase == null || _language == null) return null;
			
			LocalizationLanguage languageInfo = GetLanguageInfo(_language);
			if (languageInfo != null)
			{
				// Reads a named language without changing the current one. The random marker is
				// not special here and is looked up as an ordinary phrase id.
				return languageInfo.GetPhrase(_idCategory, _idPhrase);
			}
			return null;
		}

		public void AddCategory(string _idCategory)
		{
			m_categoryList.Add(_idCategory);

			foreach (LocalizationLanguage language in m_languageList.Values)
			{
				language.AddCategory(_idCategory);
			}
		}

		public void AddTextPhrase(string _idLanguage, string _idCategory, string _idPhrase, string _text)
		{
			LocalizationLanguage language = null;
			if (m_languageList.TryGetValue(_idLanguage, out language) == true)
			{
				language.AddTextPhrase(_idCategory, _idPhrase, _text);
			}
		}
	}

	public class LocalizationPhrase
	{
		private readonly string m_text;
		private readonly System.Object m_obj;

		public LocalizationPhrase(string _text, System.Object _object)
		{
			// Turns each literal backslash-n pair into a real newline. A null text throws here.
			m_text = _text.Replace("\\n", "\n");
			m_obj = _object;
		}

		public string Text { get { return m_text; } }

		public System.Object Object { get { return m_obj; } }
	}
}
