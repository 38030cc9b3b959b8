/*
 * Holds one inventory entry: read-only ItemData for id, category, consume place and start-point
 * settings, plus a count. Item keeps the count in memory, while PrefLongValueItem reroutes Count,
 * Consume and AddCount to a PlayerPrefsLong so each change is stored at once. Inventory tells the
 * two apart with an is-check to decide whether it must rewrite its CSV. Consume and AddCount are
 * internal, so code outside this assembly changes counts through Inventory.
 */
using UnityEngine;
using tangent.callerel.data;
using tangent.callerel.resource;

namespace tangent.callerel.item
{    
    public class Item
    {
        public Item(ItemData _data, long _count)
        {
            m_data = _data;
            m_count = _count;
        }

        static public int GetInstantItemStartIndex()
        {
            return (int)ITEM_PREDEFINED_ID.T_2X_SCORE;
        }

        static public int GetUpgradeItemStartIndex()
        {
            return (int)ITEM_PREDEFINED_ID.U_2X_OBTAIN;
        }


        static public int GetInstantItemCount()
        {
            return 4;
        }

        public int ID
        {
            get
            {
                return m_data.ID;
            }
        }

        public int StartingPointConsumeLimit
        {
            get
            {
                return m_data.StartingPointConsumeLimit;
            }
        }

        public int StartingPointDisplayOrder
        {
            get
            {
                return m_data.StartingPointDisplayOrder;
            }
        }

        public ITEM_CATEGORY_TYPE CategoryType
        {
            get
            {
                return m_data.CategoryType;
            }
        }

        public ITEM_CONSUME_PLACE_TYPE ConsumePlaceType
        {
            get
            {
                return m_data.ConsumePlaceType;
            }
        }

        public virtual long Count
        {
            get
            {
                return m_count;
            }
        }

        /// <summary>
        /// Asks ResourceManager on every access; nothing is cached here.
        /// </summary>
        public Sprite IconSprite
        {
            get
            {
                return ResourceManager.Instance.GetIcon(this);
            }
        }

        /// <summary>
        /// All or nothing: with a count of 5, Consume(3) leaves 2 and returns true, while
        /// Consume(6) returns false and leaves 5.
        /// </summary>
        internal virtual bool Consume(long _count)
        {
            if (m_count >= _count)
            {
                m_count -= _count;
                return true;
            }
            return false;
        }

        internal virtual void AddCount(long _count)
        {
            m_count += _count;
        }

        protected readonly ItemData m_data;
        protected long m_count;
    }

    public class PrefLongValueItem : Item
    {
        /// <summary>
        /// The base count is set to 0 and not read afterwards, since every count member is
        /// overridden.
        /// </summary>
        public PrefLongValueItem(ItemData _data, PlayerPrefsLong _pplCount) : base(_data, 0)
        {
            m_pplCount = _pplCount;
        }

        public override long Count
        {
            get
            {
                return m_pplCount.Value;
            }
        }

        /// <summary>
        /// Follows the same all-or-nothing rule as Item.Consume, applied to the pref value and
        /// written back by SetValue.
        /// </summary>
        internal override bool Consume(long _count)
        {
            if (m_pplCount.Value >= _count)
            {
                m_pplCount.SetValue(m_pplCount.Value - _count);
                return true;
            }
            return false;
        }

        internal override void AddCount(long _count)
        {
            m_pplCount.SetValue(m_pplCount.Value + _count);
        }

        protected PlayerPrefsLong m_pplCount;
    }
}
