/*
 * A singleton loader that parses the duration CSV into typed rows and looks up a duration by item
 * ID and upgrade level. SetData appends to the existing list, so DataClear has to run first when
 * data is reloaded, or the old rows will shadow the new ones during lookup.
 */
using System.Collections.Generic;

using UnityEngine;

using tangent.callerel.item;

namespace tangent.callerel.data
{
    public class InstantItemDurationDataManager : DataLoader
    {
        private static InstantItemDurationDataManager s_objSingleton;
        private List<InstantItemDurationData> m_aInstantItemDurationData = new List<InstantItemDurationData>();

        private InstantItemDurationDataManager()
        {
        }

        public static InstantItemDurationDataManager Instance
        {
            get
            {
                if (s_objSingleton == null)
                {
                    s_objSingleton = new InstantItemDurationDataManager();
                }
                return s_objSingleton;
            }
        }

        public override void DataClear()
        {
            if (m_aInstantItemDurationData != null)
            {
                m_aInstantItemDurationData.Clear();
            }
        }

        public override void SetData(string strCSV)
        {
            Debug.Log("Instant-Item Duration Data Loaded : " + strCSV);
            CSV2Class<InstantItemDurationDataFromCSV> objCSV = new CSV2Class<InstantItemDurationDataFromCSV>();
            objCSV.Load(strCSV);

            for (int i = 0; i < objCSV.All.Count; ++i)
            {
                InstantItemDurationDataFromCSV objData = objCSV.All[i];
                m_aInstantItemDurationData.Add(new InstantItemDurationData(objData));
            }
        }

        /// <summary>
        /// Convenience overload; the int upgrade level widens to long.
        /// </summary>
        public float GetDuration(ITEM_PREDEFINED_ID eID, int nUpgrade)
        {
            return GetDuration((int)eID, nUpgrade);
        }

        /// <summary>
        /// A linear scan returns the first row whose ID and upgrade both match. With no match it
        /// logs an error, pauses the editor with Debug.Break and returns 0, so a missing row yields
        /// a zero-length item instead of an exception.
        /// </summary>
        public float GetDuration(int nItemID, long lUpgrade)
        {
            foreach (InstantItemDurationData objData in m_aInstantItemDurationData)
            {
                if (objData.ID == nItemID && objData.Upgrade == lUpgrade)
                {
                    return objData.Duration;
                }
            }

            Debug.LogError("No Duration Data : " + nItemID.ToString() + ", " + lUpgrade.ToString());
            Debug.Break();
            return 0.0f;
        }
    }
}
