/*
 * Lists earn-coin offers and records which ones have been claimed. The claimed IDs persist as one
 * comma-joined PlayerPrefs string. SetData keeps only rows with Available 1 whose ID is not in
 * that string. Get grants the reward and appends the ID. A claimed row stays in the current list
 * until the next SetData filters it out.
 */
using System;
using System.Collections.Generic;
using tangent.callerel.item;

namespace tangent.callerel.data {
    public class EarnCoinManager {
        private static EarnCoinManager s_objSingleton;
        private List<EarnCoinData> m_aData;
        private PlayerPrefsString m_ppstrAlreadyGetIDList;

        private EarnCoinManager() {
            m_ppstrAlreadyGetIDList = PlayerPrefsString.Create("EarnCoinAlreadyGetIDList", string.Empty);
        }

        public static EarnCoinManager Instance {
            get {
                if (s_objSingleton == null) {
                    s_objSingleton = new EarnCoinManager();
                }
                return s_objSingleton;
            }
        }

        public List<EarnCoinData> EarnCoinDataArray {
            get { return m_aData; }
        }
        
        private string AlreadyGetIDListString {
            get { return m_ppstrAlreadyGetIDList.Value; }
        }

        public void SetData(List<EarnCoinData> aData) {
            if(aData == null){
                // Null empties the existing list in place; if no list was set yet, it stays null.
                if(m_aData != null){
                    m_aData.Clear();
                }
                return;
            }

            List<EarnCoinData> aAvailableDataOnly = new List<EarnCoinData>();

            // An empty stored string splits into one empty entry, so a row with an empty ID counts
            // as already claimed.
            string[] aAlreadyGetIDList = AlreadyGetIDListString.Split(',');

            foreach(var objEach in aData){
                if(objEach.Available == 1){
                    if(Array.Exists(aAlreadyGetIDList, strEach => strEach == objEach.ID)== false){
                        aAvailableDataOnly.Add(objEach);
                    }
                }
            }

            m_aData = aAvailableDataOnly;
        }

        public void Get(EarnCoinData objData){
            ITEM_PREDEFINED_ID eRewardItemID = (ITEM_PREDEFINED_ID)Enum.Parse(typeof(ITEM_PREDEFINED_ID), objData.RewardItemID);
            Inventory.Instance.AddItem(eRewardItemID, objData.RewardItemCount);

            string strAddString = string.Empty;
            // The comma goes in only between IDs: stored "" plus "b2" gives "b2", and stored "a1"
            // plus "b2" gives "a1,b2".
            if (AlreadyGetIDListString != string.Empty)
            {
                strAddString += ",";
            }

            strAddString += objData.ID;

            m_ppstrAlreadyGetIDList.SetValue(AlreadyGetIDListString + strAddString);
        }
    }
}
