/*
 * Keeps a list of key/value config entries behind a lazily created singleton and reads a value by
 * key as text, int or float. SetData must run before any getter, since GetValue walks the stored
 * list directly.
 */
using System.Collections.Generic;
using UnityEngine;

using tangent.callerel.item;

namespace tangent.callerel.data
{
    public class EtcConfigManager
    {
	    /// <summary>
	    /// Created on first access to Instance and never reset by this class.
	    /// </summary>
	    private static EtcConfigManager s_objSingleton;
        private List<EtcConfigData> m_aConfigData;

        private EtcConfigManager()
        {
        }

        public static EtcConfigManager Instance
        {
            get
            {
                if (s_objSingleton == null)
                {
                    s_objSingleton = new EtcConfigManager();
                }
                return s_objSingleton;
            }
        }

        /// <summary>
        /// The list is stored as passed in, so later changes the caller makes to it show up in
        /// lookups.
        /// </summary>
        public void SetData(List<EtcConfigData> aConfigData)
        {
            m_aConfigData = aConfigData;
        }

        /// <summary>
        /// A missing key yields an empty string, which int.Parse rejects with a FormatException,
        /// and the same holds for GetFloat.
        /// </summary>
        public int GetInteger(string strKey)
        {
            return int.Parse(GetValue(strKey));
        }

        public float GetFloat(string strKey)
        {
            // Invariant culture makes "1.5" parse as one and a half whatever the device locale is.
            return float.Parse(GetValue(strKey), System.Globalization.CultureInfo.InvariantCulture);
        }

        public string GetString(string strKey)
        {
            return GetValue(strKey);
        }

        /// <summary>
        /// Linear scan; with duplicate keys the first matching entry wins.
        /// </summary>
        private string GetValue(string strKey)
        {
            foreach (EtcConfigData objData in m_aConfigData)
            {
                if (objData.Key == strKey)
                {
                    return objData.Value;
                }
            }
            return string.Empty;
        }
    }
}
