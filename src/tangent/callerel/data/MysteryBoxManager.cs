/*
 * Queues earned mystery boxes by type and opens them on request. Boxes are kept on a stack, so the
 * most recently pushed type opens first. Opening a box draws a reward from the T_RANDOM_BOX
 * lottery, adds it to the inventory and reports the opening to UserTaskManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace tangent.callerel.data
{
    public class MysteryBoxManager
    {
        static private MysteryBoxManager s_objSingleton;
        static public MysteryBoxManager Instance
        {
            get
            {
                if (MysteryBoxManager.s_objSingleton == null)
                {
                    s_objSingleton = new MysteryBoxManager();
                }
                return MysteryBoxManager.s_objSingleton;
            }
        }
        private Stack<MysteryBoxType> m_stackMysteryBoxType;

        private MysteryBoxManager()
        {
            m_stackMysteryBoxType = new Stack<MysteryBoxType>();
        }

        /// <summary>
        /// Member values double as lottery indices in MysteryBoxDataManager, so they must stay
        /// contiguous from 0, and each name needs a Weight_ field on MysteryBoxItemData.
        /// </summary>
        public enum MysteryBoxType
        {
            COMMON = 0,
            AD
        }

        public enum SuperMysteryBoxType
        {
            COMMON = 0
        }

        /// <summary>
        /// Only queues the type; no reward is drawn until PopMysteryBox is called.
        /// </summary>
        public void PushMysteryBox(MysteryBoxType eType)
        {
            Debug.Log("MysteryBoxManager_PushMysteryBox=================");
            m_stackMysteryBoxType.Push(eType);
        }

        public MysteryBoxReward PopMysteryBox()
        {
            // Returns null when no box is pending, in which case nothing is added or reported.
            MysteryBoxReward reward = null;
            if (m_stackMysteryBoxType.Count > 0)
            {
                reward = MysteryBoxDataManager.Instance.PickReward(item.ITEM_PREDEFINED_ID.T_RANDOM_BOX, (int)m_stackMysteryBoxType.Pop());
                item.Inventory.Instance.AddItem(reward.ItemID, reward.ItemCount);
                UserTaskManager.Instance.OnOpenRandomBox();
            }

            return reward;
        }

        public class MysteryBoxReward
        {
            private item.ITEM_PREDEFINED_ID m_eItemID;
            public item.ITEM_PREDEFINED_ID ItemID { get { return m_eItemID; } }

            private int m_nItemCount;
            public int ItemCount { get { return m_nItemCount; } }

            public MysteryBoxReward(item.ITEM_PREDEFINED_ID _eItemID, int _nItemCount)
            {
                m_eItemID = _eItemID;
                m_nItemCount = _nItemCount;
            }
        }
    }
}
