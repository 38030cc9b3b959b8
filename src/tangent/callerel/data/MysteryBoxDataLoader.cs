/*
 * Loads one mystery box's reward table. Each loader is bound to a box item ID; it parses CSV rows
 * into MysteryBoxItemData and passes them to MysteryBoxDataManager under that ID, and DataClear
 * removes that box's table.
 */
using UnityEngine;

namespace tangent.callerel.data
{
    public class MysteryBoxDataLoader : DataLoader
    {
        item.ITEM_PREDEFINED_ID m_boxItemID;
        public MysteryBoxDataLoader(item.ITEM_PREDEFINED_ID _boxItemID)
        {
            m_boxItemID = _boxItemID;
        }

        public override void DataClear()
        {
            MysteryBoxDataManager.Instance.DataClear(m_boxItemID);
        }

        public override void SetData(string strCSV)
        {
            CSV2Class<MysteryBoxItemData> objCSV2Class;

            objCSV2Class = new CSV2Class<MysteryBoxItemData>();
            objCSV2Class.Load(strCSV);
            MysteryBoxDataManager.Instance.SetData(m_boxItemID, objCSV2Class.All);
        }
    }
}
