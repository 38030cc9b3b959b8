/*
 * Keeps one weighted lottery per mystery box item ID and draws rewards from it. SetData picks the
 * box-type enum for the ID and builds a lottery. For each enum member, the lottery holds running
 * weight totals read from the matching Weight_ column of every row. PickReward rolls within that
 * member's total and returns the first row whose running total reaches the roll, with a count
 * drawn from the row's range.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace tangent.callerel.data
{
    public class MysteryBoxDataManager
    {
        static private MysteryBoxDataManager s_objSingleton;
        static public MysteryBoxDataManager Instance
        {
            get
            {
                if (MysteryBoxDataManager.s_objSingleton == null)
                {
                    s_objSingleton = new MysteryBoxDataManager();
                }
                return MysteryBoxDataManager.s_objSingleton;
            }
        }

        Dictionary<item.ITEM_PREDEFINED_ID, MysteryBoxLottery> m_dicLottery = new Dictionary<item.ITEM_PREDEFINED_ID, MysteryBoxLottery>();

        private MysteryBoxDataManager()
        {
            
        }

        public void DataClear(item.ITEM_PREDEFINED_ID _boxItemID)
        {
            m_dicLottery.Remove(_boxItemID);
        }

        /// <summary>
        /// Only T_RANDOM_BOX and T_SUPER_RANDOM_BOX map to a type; for any other ID eType stays
        /// null and Enum.GetNames throws ArgumentNullException. Loading the same ID again replaces
        /// its lottery.
        /// </summary>
        public void SetData(item.ITEM_PREDEFINED_ID _boxItemID, List<MysteryBoxItemData> _mysteryBoxItemData)
        {
            Type eType = null;
            switch (_boxItemID)
            {
                case item.ITEM_PREDEFINED_ID.T_RANDOM_BOX:
                    {
                        eType = typeof(MysteryBoxManager.MysteryBoxType);
                    }
                    break;
                case item.ITEM_PREDEFINED_ID.T_SUPER_RANDOM_BOX:
                    {
                        eType = typeof(MysteryBoxManager.SuperMysteryBoxType);
                    }
                    break;
            }
            m_dicLottery[_boxItemID] = new MysteryBoxLottery(_mysteryBoxItemData, eType);
        }

        /// <summary>
        /// Throws KeyNotFoundException if no lottery has been loaded for the ID.
        /// </summary>
        public MysteryBoxManager.MysteryBoxReward PickReward(item.ITEM_PREDEFINED_ID _boxItemID, int nMysteryBoxType)
        {
            return m_dicLottery[_boxItemID].PickReward(nMysteryBoxType);
        }

        private class MysteryBoxLottery
        {
            int m_weightSum;
            MysteryBoxWeightIndex[] m_arrMysteryBoxWeightIndex;
            /// <summary>
            /// Totals are added in Enum.GetNames order, which sorts by value, and are read back
            /// using the box type value as a list index, so enum values must run 0, 1, 2 with no
            /// gaps.
            /// </summary>
            List<int> m_listWeightSum;
            Dictionary<int, List<MysteryBoxWeightIndex>> m_dicWeightIndexList;
            /// <summary>
            /// A single generator is shared by every lottery, so draws for all boxes come from one
            /// sequence.
            /// </summary>
            static System.Random s_random = new System.Random();
            public MysteryBoxLottery(List<MysteryBoxItemData> _arrMysteryBoxItemData, Type typeMysteryBoxType)
            {
                m_listWeightSum = new List<int>();
                m_dicWeightIndexList = new Dictionary<int, List<MysteryBoxWeightIndex>>();
                string[] names = Enum.GetNames(typeMysteryBoxType);
                foreach (string boxTypeName in names)
                {
                    int nWeightSum = 0;
                    List<MysteryBoxWeightIndex> listMysteryBoxWeightIndex = new List<MysteryBoxWeightIndex>();

                    int nMysteryBoxType = (int)Enum.Parse(typeMysteryBoxType, boxTypeName);
                    // Each enum name needs a matching public field, e.g. COMMON reads
                    // Weight_COMMON; with no such field, weightField is null and GetValue throws.
                    string fieldName = string.Format("Weight_{0}", boxTypeName);

                    FieldInfo weightField = typeof(MysteryBoxItemData).GetField(fieldName);
                    foreach (MysteryBoxItemData itemData in _arrMysteryBoxItemData)
                    {
                        int nWeight = (int)weightField.GetValue(itemData);
                        // Zero-weight rows are left out, so they can never be drawn for this box
                        // type.
                        if (nWeight == 0)
                            continue;

                        nWeightSum += nWeight;
                        // Stores the running total; for example, weights 3, 0 and 5 give the
                        // entries (row A, 3) and (row C, 8) and a sum of 8.
                        listMysteryBoxWeightIndex.Add(new MysteryBoxWeightIndex(itemData, nWeightSum));
                    }

                    m_dicWeightIndexList[nMysteryBoxType] = listMysteryBoxWeightIndex;
                    m_listWeightSum.Add(nWeightSum);
                }
            }

            public MysteryBoxManager.MysteryBoxReward PickReward(int nMysteryBoxType)
            {
                MysteryBoxManager.MysteryBoxReward mysteryBoxReward = null;

                System.Random rand = s_random;
                int nWeightSum = m_listWeightSum[nMysteryBoxType];
                // Rolls from 1 to the sum, inclusive. With the example sum of 8, rolls 1 to 3 pick
                // row A and rolls 4 to 8 pick row C. A sum of 0 rolls 1 against an empty list, so
                // the result stays null.
                int nWeightIndex = rand.Next(1, nWeightSum + 1);


                List<MysteryBoxWeightIndex> listMysteryBoxWeightIndex = m_dicWeightIndexList[nMysteryBoxType];

                for (int i=0;i< listMysteryBoxWeightIndex.Count; ++i)
                {
                    if (listMysteryBoxWeightIndex[i].MaxWeightIndex >= nWeightIndex)
                    {
                        int nItemCount = listMysteryBoxWeightIndex[i].ItemData.CountMin;
                        // The count is CountMin unless CountMax is larger, in which case it is
                        // uniform over both ends inclusive; for example, 2 and 5 call Next(2, 6),
                        // giving 2 to 5.
                        if (listMysteryBoxWeightIndex[i].ItemData.CountMax > listMysteryBoxWeightIndex[i].ItemData.CountMin)
                        {
                            nItemCount = rand.Next(listMysteryBoxWeightIndex[i].ItemData.CountMin, listMysteryBoxWeightIndex[i].ItemData.CountMax + 1);
                        }
                        // The row's ItemID text is converted by ItemDataCSV.ConvertItemId and cast
                        // to an item ID.
                        mysteryBoxReward = new MysteryBoxManager.MysteryBoxReward((item.ITEM_PREDEFINED_ID)ItemDataCSV.ConvertItemId(listMysteryBoxWeightIndex[i].ItemData.ItemID), nItemCount);
                        break;
                    }
                }

                return mysteryBoxReward;
            }

            private class MysteryBoxWeightIndex
            {
                public readonly MysteryBoxItemData ItemData;
                public readonly int MaxWeightIndex;
                public MysteryBoxWeightIndex(MysteryBoxItemData _itemData, int _maxWeightIndex)
                {
                    ItemData = _itemData;
                    MaxWeightIndex = _maxWeightIndex;
                }
            }
        }
    }
}
