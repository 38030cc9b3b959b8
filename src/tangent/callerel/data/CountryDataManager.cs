/*
 * Holds the country list supplied by CountryDataLoader and answers lookups by ID or by code, using
 * a linear search that returns null when nothing matches. Until the list is set, or after it is
 * cleared to null, these lookups throw NullReferenceException. GetSystemCountryID chains the
 * system code to its row and then to that row's ID.
 */
using System.Collections.Generic;

namespace tangent.callerel.data {
    public class CountryDataManager {
        public static CountryDataManager s_objSingleton;
        private List<CountryData> m_aCountryData;

        private CountryDataManager() { }

        public static CountryDataManager Instance {
            get {
                if (s_objSingleton == null) {
                    s_objSingleton = new CountryDataManager();
                }
                return s_objSingleton;
            }
        }

        public List<CountryData> CountryDataArray {
            get { return m_aCountryData; }
        }

        public void SetCountryDataArray(List<CountryData> aCountryData) {
            m_aCountryData = aCountryData;
        }

        private CountryData GetCountryDataByCode(string strCountryCode) {
            // The code is upper-cased before comparing, so stored codes must be upper case: "kr"
            // matches a row coded "KR" but never one coded "kr".
            strCountryCode = strCountryCode.ToUpper();
            foreach (var each in m_aCountryData) {
                if (each.Code == strCountryCode) {
                    return each;
                }
            }

            return null;
        }

        public CountryData GetCountryDataByID(int nID) {
            foreach (var each in m_aCountryData) {
                if (each.ID == nID) {
                    return each;
                }
            }

            return null;
        }

        public int GetSystemCountryID() {
            string strCountryCode = GetSystemCountryCode();
            CountryData clsCountryData = GetCountryDataByCode(strCountryCode);
            return clsCountryData.ID;
        }

        public void GetMCC()
        {
            GetSystemCountryCode();
        }

        private string GetSystemCountryCode()
        {
            string strResult = string.Empty;

            // The result is also written to SharedData.currentMCC; GetMCC calls this method only
            // for that side effect.
            SharedData.Instance.currentMCC = strResult;
                        
            return strResult;
        }
    }
}
