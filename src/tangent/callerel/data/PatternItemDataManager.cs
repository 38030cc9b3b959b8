/*
 * Keeps pattern item data loaded from CSV in a dictionary keyed by pattern name, for lookup by
 * name.
 */
using System.Collections.Generic;

namespace tangent.callerel.data
{
    public class PatternItemDataManager : DataLoader
    {
        static private PatternItemDataManager s_objSingleton;
        static public PatternItemDataManager Instance
        {
            get
            {
                if (PatternItemDataManager.s_objSingleton == null)
                {
                    s_objSingleton = new PatternItemDataManager();
                }
                return PatternItemDataManager.s_objSingleton;
            }
        }

        private Dictionary<string, PatternItemData> m_PatternItemDatas;

        public override void DataClear()
        {
            if (m_PatternItemDatas != null)
            {
                m_PatternItemDatas.Clear();
            }
        }
        /// <summary>
        /// A CSV with at least one row replaces the whole dictionary, while an empty one keeps the
        /// previous data. Rows that share a PatternName collapse to the last one.
        /// </summary>
        public override void SetData(string strCSV)
        {
            UnityEngine.Debug.Log("PaternItem Data Loaded : " + strCSV);

            CSV2Class<PatternItemDataCSV> objCSV2Class = new CSV2Class<PatternItemDataCSV>();
            objCSV2Class.Load(strCSV);

            if (objCSV2Class.All.Count > 0)
            {
                m_PatternItemDatas = new Dictionary<string, PatternItemData>();
                foreach (PatternItemDataCSV objData in objCSV2Class.All)
                {
                    m_PatternItemDatas[objData.PatternName] = new PatternItemData(objData);
                }
            }
        }

        /// <summary>
        /// Returns null for a null, empty or unknown name. SetData must have loaded at least one
        /// row first, because the dictionary is created only there and the lookup needs it.
        /// </summary>
        public PatternItemData GetPatternItemData(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            if (m_PatternItemDatas.ContainsKey(name))
            {
                return m_PatternItemDatas[name];
            }

            return null;
        }
    }
}
