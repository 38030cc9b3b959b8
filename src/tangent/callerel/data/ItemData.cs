/*
 * Builds one item definition from a CSV row, turning text fields into ints and enums and filling
 * in defaults where optional fields are empty. The icon is read through ResourceManager on demand.
 * The display string is filled in later by ItemDataManager.ApplyDisplayString.
 */
using tangent.callerel.item;
using tangent.callerel.resource;

using UnityEngine;

namespace tangent.callerel.data
{
    public class ItemData
    {
        public readonly int ID;
        public readonly int StartingPointConsumeLimit;
        public readonly int StartingPointDisplayOrder;
        public readonly ITEM_CATEGORY_TYPE CategoryType;
        public readonly ITEM_CONSUME_PLACE_TYPE ConsumePlaceType;
        private string m_displayString;

        public ItemData(ItemDataCSV _dataCSV)
        {
            ID = ItemDataCSV.ConvertItemId(_dataCSV.ID);
            // An empty limit becomes int.MaxValue, so that any count stays under the limit.
            if (_dataCSV.StartingPointConsumeLimit != null && _dataCSV.StartingPointConsumeLimit.Length > 0)
            {
                // Convert.ToInt32 throws a FormatException on non-numeric text.
                StartingPointConsumeLimit = System.Convert.ToInt32(_dataCSV.StartingPointConsumeLimit);
            }
            else
            {
                StartingPointConsumeLimit = int.MaxValue;
            }

            if (_dataCSV.StartingPointDisplayOrder != null && _dataCSV.StartingPointDisplayOrder.Length > 0)
            {
                StartingPointDisplayOrder = System.Convert.ToInt32(_dataCSV.StartingPointDisplayOrder);
            }
            else
            {
                StartingPointDisplayOrder = 0;
            }

            // Category has no fallback, and Enum.Parse throws when it is null or not a member
            // name.
            CategoryType = (ITEM_CATEGORY_TYPE)System.Enum.Parse(typeof(ITEM_CATEGORY_TYPE), _dataCSV.Category);

            if (_dataCSV.ConsumePlace != null && _dataCSV.ConsumePlace.Length > 0)
            {
                ConsumePlaceType = (ITEM_CONSUME_PLACE_TYPE)System.Enum.Parse(typeof(ITEM_CONSUME_PLACE_TYPE), _dataCSV.ConsumePlace);
            }
            else
            {
                // An empty ConsumePlace maps to the NULL member.
                ConsumePlaceType = ITEM_CONSUME_PLACE_TYPE.NULL;
            }
        }

        public Sprite IconSprite
        {
            get
            {
                // Not cached, so each access asks ResourceManager again.
                return ResourceManager.Instance.GetIcon(ID);
            }
        }

        /// <summary> 아이템 보여주기 전용 문자열 </summary>
        public string DisplayString
        {
            get
            {
                return m_displayString;
            }

            set
            {
                m_displayString = value;
            }
        }
    }
}
