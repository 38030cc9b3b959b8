/*
 * Builds a costume-ID-to-name table in the current language. SetData parses the CSV into
 * CostumeNameDataFromCSV rows and finds, by reflection, the property named after
 * LocalizationManager's language. It then keeps only the ID and that one string per row.
 * GetNameByID searches this reduced list. Since the other language columns are dropped, a language
 * change needs another SetData call before names in the new language are available.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using tangent.gamelib.localization;

namespace tangent.callerel.data {
    public class CostumeNameManager : DataLoader
    {
        /// <summary>
        /// Reduced row holding only the ID and the name already resolved for one language.
        /// </summary>
        private class CostumeNameData
        {
            public string CostumeID;
            public string Name;

            public CostumeNameData(string strID, string strName)
            {
                CostumeID = strID;
                Name = strName;
            }
        }

        private static CostumeNameManager s_objSingleton;
        
        /// <summary>
        /// Null until the first SetData, and GetNameByID reads it directly, so SetData must run
        /// first.
        /// </summary>
        private List<CostumeNameData> m_listCostumeNameData;

        private const string DEFAULT_LANGUAGE = "English";
        
        private CostumeNameManager()
        {
        }

        public static CostumeNameManager Instance
        {
            get
            {
                if (s_objSingleton == null)
                {
                    s_objSingleton = new CostumeNameManager();
                }

                return s_objSingleton;
            }
        }

        public override void DataClear()
        {
            if (m_listCostumeNameData != null)
            {
                m_listCostumeNameData.Clear();
            }
        }


        public override void SetData(string strCSV)
        {
            Debug.Log("Costume Name Loaded : " + strCSV);

            CSV2Class<CostumeNameDataFromCSV> class_csv = new CSV2Class<CostumeNameDataFromCSV>();
            class_csv.Load(strCSV);

            List<CostumeNameDataFromCSV> list_costume_name = class_csv.All;

            // The language name is matched case-insensitively, so "korean" finds the Korean
            // property; a name with no matching property gives null.
            PropertyInfo infoTargetLocalizationtString = typeof(CostumeNameDataFromCSV).GetProperty(LocalizationManager.Instance.Language, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (infoTargetLocalizationtString == null)
            {
                Debug.Log("There's no available string data for system language : " + LocalizationManager.Instance.Language);
                // Falls back to the English column when the current language has no property of
                // its own.
                infoTargetLocalizationtString = typeof(CostumeNameDataFromCSV).GetProperty(DEFAULT_LANGUAGE, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            }

            if (infoTargetLocalizationtString == null)
            {
                Debug.LogError("There's no available string data for default language : " + DEFAULT_LANGUAGE);
                Debug.Break();
            }

            // A fresh list replaces the old one, so repeated loads do not accumulate entries.
            m_listCostumeNameData = new List<CostumeNameData>();

            foreach (var each in list_costume_name)
            {
                // Reads the chosen language column from this row through the PropertyInfo found
                // above.
                CostumeNameData costumeName = new CostumeNameData(each.CostumeID, infoTargetLocalizationtString.GetValue(each, null) as string);
                m_listCostumeNameData.Add(costumeName);
            }
        }

        public string GetNameByID(string strID)
        {
            foreach (var each in m_listCostumeNameData)
            {
                // Ordinal string comparison; the first matching entry wins, and null means the ID
                // is unknown.
                if (each.CostumeID == strID)
                {
                    return each.Name;
                }
            }

            return null;
        }

        /// <summary>
        /// The property names double as the language names for the reflection lookup in SetData, so
        /// supporting another language here means adding a property named after it.
        /// </summary>
        public class CostumeNameDataFromCSV : CSV2ClassBase
        {
            public string CostumeID { get; private set; }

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
    }
}
