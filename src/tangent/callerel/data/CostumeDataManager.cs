/*
 * Keeps costume rows grouped by character. SetData parses the CSV through CSV2Class and appends
 * one CostumeData per row to the list for its CharacterID, creating that list on first use.
 * Lookups go by character first, then by costume within that character's list. SetData does not
 * clear earlier data, so loading twice without DataClear duplicates entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace tangent.callerel.data {
    public class CostumeDataManager : DataLoader
    {
        private static CostumeDataManager s_objSingleton;
        
        private Dictionary<int, List<CostumeData>> m_dicCostumeData;

        private CostumeDataManager()
        {
            m_dicCostumeData = new Dictionary<int, List<CostumeData>>();
        }

        public static CostumeDataManager Instance
        {
            get
            {
                if (s_objSingleton == null)
                {
                    s_objSingleton = new CostumeDataManager();
                }

                return s_objSingleton;
            }
        }

        public override void DataClear()
        {
            if (m_dicCostumeData != null)
            {
                m_dicCostumeData.Clear();
            }
        }


        public override void SetData(string strCSV)
        {
            Debug.Log("Costume Data Loaded : " + strCSV);

            CSV2Class<CostumeDataFromCSV> class_csv = new CSV2Class<CostumeDataFromCSV>();
            class_csv.Load(strCSV);

            foreach (var each in class_csv.All)
            {
                if (m_dicCostumeData.ContainsKey(each.CharacterID) == false)
                {
                    m_dicCostumeData.Add(each.CharacterID, new List<CostumeData>());
                }

                m_dicCostumeData[each.CharacterID].Add(new CostumeData(each));
            }
        }

        public List<CostumeData> GetCostumeDataByCharacterID(int nCharacterID)
        {
            // Throws KeyNotFoundException when no loaded row had this character ID.
            return m_dicCostumeData[nCharacterID];
        }

        public CostumeData GetCostumeData(int nCharacterID, int nCostumeID)
        {
            var list_costume = CostumeDataManager.Instance.GetCostumeDataByCharacterID(nCharacterID);

            // Linear search that returns the first costume with a matching ID, or null when none
            // matches.
            foreach (var each in list_costume)
            {
                if (each.CostumeID == nCostumeID)
                {
                    return each;
                }
            }

            return null;
        }

        public static string CostumeIDString(int nCharacterID, int nCostumeID)
        {
            // For character 3 and costume 12 this gives "3_12".
            return nCharacterID.ToString() + "_" + nCostumeID.ToString();
        }
    }
}
