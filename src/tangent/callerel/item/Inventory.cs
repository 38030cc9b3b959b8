/*
 * Keeps the player's item counts, indexed by id, by category and by whether an item is used at
 * game start-up. Init first registers a fixed set of predefined items as PrefLongValueItem
 * objects, each backed by its own long player pref. It then rebuilds every other item from an
 * "id,cnt" CSV string stored under the "ItemList" pref. AddItem and ConsumeItem update the
 * indexes, rewrite that CSV only for non-predefined items, and dispatch ADD or CONSUME through the
 * owned InventoryEventManager; consumption is also reported to UserTaskManager. A separate
 * comma-separated string pref records event product ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using tangent.callerel.data;

namespace tangent.callerel.item
{
    public class Inventory
    {
        /// <summary>
        /// Set by Instance on first access. DataClear nulls it, so the next access builds a new
        /// inventory, event manager included, and reloads from the prefs.
        /// </summary>
        static private Inventory s_objSingleton = null;

        public static Inventory Instance
        {
            get
            {
                if (s_objSingleton == null)
                {
                    s_objSingleton = new Inventory();
                }

                return s_objSingleton;
            }
        }

        public InventoryEventManager EventManager
        {
            get
            {
                return m_eventManager;
            }
        }

        /// <summary>
        /// Used both to split the event product string and, through StringBuilder.Append(char[]),
        /// to append a trailing comma after each new id.
        /// </summary>
        static char[] multipleIDsDelimiterCharList = new char[] { ',' };

        public void DataClear()
        {
            s_objSingleton = null;
        }

        // 필요한 재화가 하나의 파일에 전부 다 모여 있기 때문에, 파일을 쓸 때 기위 필요한 Lock 기능차원에서 싱글톤으로.
        private Inventory()
        {
            //initialize singleton;
            Init();
        }
        /// <summary>
        /// Main lookup used by GetItem; predefined ids registered by Init stay here even at count
        /// 0.
        /// </summary>
        private Dictionary<int, Item> m_itemById = new Dictionary<int, Item>();
        /// <summary>
        /// Category index. RemoveItem drops a category's set once it is empty, so an unused
        /// category is absent rather than mapped to an empty set.
        /// </summary>
        private Dictionary<ITEM_CATEGORY_TYPE, HashSet<Item>> m_itemByCategory = new Dictionary<ITEM_CATEGORY_TYPE, HashSet<Item>>();

        /// <summary>
        /// Items whose ConsumePlaceType is GAME_START_UP; GetStartingPointItemList filters them
        /// again by count.
        /// </summary>
        private HashSet<Item> m_gameStartupItemList = new HashSet<Item>();
        /// <summary>
        /// Only items created by AddItem land here, never the predefined ones, so SaveItemToPref
        /// writes only non-predefined items.
        /// </summary>
        private HashSet<Item> m_csvSyncItemList = new HashSet<Item>();

        /// <summary>
        /// Makes every Init call after the constructor's call a no-op.
        /// </summary>
        private bool m_bInitComplete = false;

        private PlayerPrefsString m_ppstrNotPredefinedItemList;
        //each consume event will be saved.
        private PlayerPrefsLong m_pplScoreMultiplier;
        /// <summary>
        /// Each handle is the same object that the matching PrefLongValueItem in m_itemById reads
        /// and writes, so item changes go straight to the pref.
        /// </summary>
        private PlayerPrefsLong m_pplCoin;
        private PlayerPrefsLong m_pplKey;
        private PlayerPrefsLong m_pplRide;
        private PlayerPrefsLong m_pplMegaHeadStart;
        private PlayerPrefsLong m_pplObtain2XStart;
        private PlayerPrefsLong m_pplRideTimeBooster;
        private PlayerPrefsLong m_pplRideCooltimeReducer;

        private PlayerPrefsLong m_pplUpgradeBooster;
        private PlayerPrefsLong m_pplUpgradeShoes;
        private PlayerPrefsLong m_pplUpgradeVacuumCleaner;
        private PlayerPrefsLong m_pplUpgradeObtain2X;

        private PlayerPrefsLong m_pplCoin2XObtain;

        /// <summary>
        /// Comma-separated ids with a trailing comma, read by HasEventProduct and extended by
        /// AddEventProduct.
        /// </summary>
        private PlayerPrefsString m_ppstrEventProductsByID;

        /// <summary>
        /// Owned by this instance, so listeners registered on it are lost once DataClear leads to a
        /// new Inventory.
        /// </summary>
        private InventoryEventManager m_eventManager = new InventoryEventManager();   

        public void Init()
        {
            if (m_bInitComplete)
            {
                //already init.
                return;
            }

            // Predefined items are registered before the CSV is read. The score multiplier starts
            // at 1 and every other item starts at 0.
            m_pplCoin = InitPrefLongValueItem(ITEM_PREDEFINED_ID.COIN, "Coin", 0);
            m_pplScoreMultiplier = InitPrefLongValueItem(ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE, "ScoreMultiplier", 1);
            m_pplKey = InitPrefLongValueItem(ITEM_PREDEFINED_ID.PEANUT, "Key", 0);
            m_pplRide = InitPrefLongValueItem(ITEM_PREDEFINED_ID.T_USE_RIDE, "Ride", 0);
            m_pplMegaHeadStart = InitPrefLongValueItem(ITEM_PREDEFINED_ID.T_MEGA_HEAD_START, "MegaHeadStart", 0);
            m_pplObtain2XStart = InitPrefLongValueItem(ITEM_PREDEFINED_ID.T_2X_OBTAIN_START, "Obtain2XStart", 0);
            m_pplRideTimeBooster = InitPrefLongValueItem(ITEM_PREDEFINED_ID.T_RIDE_TIME_BOOSTER, "RideTimeBooster", 0);
            m_pplRideCooltimeReducer = InitPrefLongValueItem(ITEM_PREDEFINED_ID.T_RIDE_COOLTIME_REDUCER, "RideCooltimeReducer", 0);

            m_pplUpgradeBooster = InitPrefLongValueItem(ITEM_PREDEFINED_ID.U_BOOSTER, "UpgradeBooster", 0);
            m_pplUpgradeShoes = InitPrefLongValueItem(ITEM_PREDEFINED_ID.U_SHOES, "UpgradeShoes", 0);
            m_pplUpgradeVacuumCleaner = InitPrefLongValueItem(ITEM_PREDEFINED_ID.U_VACUUM_CLEANER, "UpgradeVacuumCleaner", 0);
            m_pplUpgradeObtain2X = InitPrefLongValueItem(ITEM_PREDEFINED_ID.U_2X_OBTAIN, "UpgradeObtain2X", 0);

            m_pplCoin2XObtain = InitPrefLongValueItem(ITEM_PREDEFINED_ID.COIN_2X_OBTAIN, "Coin2XObtain", 0);

            m_ppstrNotPredefinedItemList = PlayerPrefsString.Create("ItemList", string.Empty);
            m_ppstrEventProductsByID = PlayerPrefsString.Create("EventProduct", string.Empty);

            // The CSV is taken and parsed before the loop because each AddItem call below rewrites
            // this pref with the rows added so far.
            string csvStr = m_ppstrNotPredefinedItemList.Value;
            if (string.IsNullOrEmpty(csvStr) == false)
            {
                CSV2Class<InventoryItemCSVData> csvParser = new CSV2Class<InventoryItemCSVData>();
                csvParser.Load(csvStr);

                var dataList = csvParser.All;
                if (dataList != null && dataList.Count > 0)
                {
                    foreach (var data in dataList)
                    {
                        // Events are off while loading, but each row still triggers
                        // SaveItemToPref.
                        AddItem(data.id, data.cnt, false);
                    }
                }
            }

            m_bInitComplete = true;
        }

        /// <summary>
        /// Writes the pref directly. The S_MULTIPLY_SCORE item reads the same handle, so its Count
        /// changes, but no event is dispatched.
        /// </summary>
        public void SetScoreMultiplier(int nValue)
        {
            m_pplScoreMultiplier.SetValue(nValue);
        }

        /// <summary>
        /// Returns null both for an unknown category and for an empty set; otherwise it returns a
        /// copy in set enumeration order.
        /// </summary>
        public Item[] GetItemByCategory(ITEM_CATEGORY_TYPE _categoryType)
        {
            HashSet<Item> itemList = null;
            m_itemByCategory.TryGetValue(_categoryType, out itemList);

            if (itemList != null)
            {
                Item[] retval = null;
                if (itemList.Count > 0)
                {
                    retval = new Item[itemList.Count];
                    itemList.CopyTo(retval);
                }

                return retval;
            }

            return null;
        }

        /// <summary>
        /// Returns only items with a positive count, sorted by StartingPointDisplayOrder; when none
        /// qualify the result is an empty array, not null.
        /// </summary>
        public Item[] GetStartingPointItemList()
        {
            List<Item> itemSelectableList = new List<Item>();
            foreach (var item in m_gameStartupItemList)
            {
                if (item.Count > 0)
                    itemSelectableList.Add(item);
            }

            Item[] itemList = itemSelectableList.OrderBy(item => item.StartingPointDisplayOrder).ToArray();
            return itemList;
        }

        /// <summary>
        /// Checks presence only, so an id registered in Init returns true even at count 0. The int
        /// overload below also requires Count &gt; 0.
        /// </summary>
        public bool HasItem(ITEM_PREDEFINED_ID _idItem)
        {
            return GetItem((int)_idItem) != null;
        }

        public bool HasItem(int _idItem)
        {
            var item = GetItem(_idItem);
            return item != null && item.Count > 0;
        }

        public long GetItemCount(ITEM_PREDEFINED_ID _idItem)
        {
            var item = GetItem((int)_idItem);
            return item == null ? 0 : item.Count;
        }

        public long GetItemCount(int _idItem)
        {
            var item = GetItem(_idItem);
            return item == null ? 0 : item.Count;
        }

        public Item GetItem(ITEM_PREDEFINED_ID _idItem)
        {
            return GetItem((int)_idItem);
        }

        public Item GetItem(int _idItem)
        {
            Item item = null;
            m_itemById.TryGetValue(_idItem, out item);

            return item;
        }

        /// <summary>
        /// 성공하면 true, 실패하면 false를 리턴
        /// </summary>
        public bool ConsumeItem(ITEM_PREDEFINED_ID _idItem)
        {
            return ConsumeItem(GetItem((int)_idItem), 1);
        }

        public bool ConsumeItem(int _idItem)
        {
            return ConsumeItem(GetItem(_idItem), 1);
        }

        public bool ConsumeItem(ITEM_PREDEFINED_ID _idItem, long _count)
        {
            return ConsumeItem(GetItem((int)_idItem), _count);
        }

        public bool ConsumeItem(int _idItem, long _count)
        {
            return ConsumeItem(GetItem(_idItem), _count);
        }

        public bool ConsumeItem(Item _item)
        {
            return ConsumeItem(_item, 1);
        }

        /// <summary>
        /// Every ConsumeItem overload ends here. A missing item, or a count above the current one,
        /// returns false with nothing changed or dispatched.
        /// </summary>
        public bool ConsumeItem(Item _item, long _count)
        {
            if (_item != null && _item.Consume(_count) == true)
            {
                // Predefined items have already saved through their pref inside Consume. A plain
                // item is removed from every index at 0 before the CSV is rewritten, so no zero
                // row is saved.
                if (!(_item is PrefLongValueItem))
                {
                    if (_item.Count == 0)
                    {
                        RemoveItem(_item);
                    }

                    SaveItemToPref();
                }

                // Listeners and the task manager get the consumed amount, for example 3 for
                // ConsumeItem(id, 3), after the change is stored.
                m_eventManager.Dispatch(InventoryEventType.CONSUME, _item, _count);

                data.UserTaskManager.Instance.OnConsumeItem(_item.ID, _count);
                
                return true;
            }
            else
            {
                return false;
            }
        }

        public void AddItem(string _strIdItem)
        {
            AddItem(_strIdItem, 1);
        }

        public void AddItem(string _strIdItem, long _count)
        {
            // Only a positive converted id is added; any other result makes the call do nothing.
            var idItem = ItemDataCSV.ConvertItemId(_strIdItem);

            if (idItem > 0)
            {
                AddItem(idItem, _count, true);
            }
        }

        public void AddItem(ITEM_PREDEFINED_ID _idItem)
        {
            AddItem((int)_idItem, 1, true);
        }

        public void AddItem(ITEM_PREDEFINED_ID _idItem, long _count)
        {
            AddItem((int)_idItem, _count, true);
        }

        public void AddItem(int _idItem)
        {
            AddItem(_idItem, 1, true);
        }

        public void AddItem(int _idItem, long _count)
        {
            AddItem(_idItem, _count, true);
        }

        /// <summary>
        /// Every AddItem overload ends here. A missing id becomes a plain Item with the given count
        /// and is put in every index. An existing id, predefined items included, only has its count
        /// raised.
        /// </summary>
        public void AddItem(int _idItem, long _count, bool _dispatchEvent)
        {
            var item = GetItem(_idItem);

            if (item == null)
            {
                // Example: AddItem(501, 3) on an empty inventory creates item 501 with count 3,
                // and the save below writes the row "501,3".
                item = new Item(data.ItemDataManager.Instance.GetById(_idItem), _count);

                // add.
                m_itemById[_idItem] = item;
                if (item.ConsumePlaceType == ITEM_CONSUME_PLACE_TYPE.GAME_START_UP)
                {
                    m_gameStartupItemList.Add(item);
                }

                HashSet<Item> itemInCategory = null;
                m_itemByCategory.TryGetValue(item.CategoryType, out itemInCategory);
                if(itemInCategory == null)
                {
                    itemInCategory = new HashSet<Item>();
                    m_itemByCategory[item.CategoryType] = itemInCategory;
                }
                itemInCategory.Add(item);
                m_csvSyncItemList.Add(item);
            }
            else
            {
                item.AddCount(_count);
            }

            // Items built in this method are never PrefLongValueItem, so only predefined ids skip
            // the CSV rewrite.
            if (!(item is PrefLongValueItem))
            {
                SaveItemToPref();            
            }

            if (_dispatchEvent)
                m_eventManager.Dispatch(InventoryEventType.ADD, item, _count);
        }

        /// <summary>
        /// Entries are compared as whole strings, so id 1 does not match a stored 12.
        /// </summary>
        public bool HasEventProduct(int _idItem)
        {
            bool retval = false;

            var splitResults = m_ppstrEventProductsByID.Value.Split(multipleIDsDelimiterCharList, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < splitResults.Length; ++i)
            {
                if (splitResults[i] == _idItem.ToString())
                {
                    TLog.Log("has Event id :" + splitResults[i]);
                    retval = true;
                    break;
                }
            }

            return retval;
        }

        public void AddEventProduct(int _idItem)
        {
            // Returns early without writing when the id is already stored.
            var splitResults = m_ppstrEventProductsByID.Value.Split(multipleIDsDelimiterCharList, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < splitResults.Length; ++i)
            {
                TLog.Log("parsing Event id :" + splitResults[i]);
                if (splitResults[i] == _idItem.ToString())
                {
                    return;
                }
            }

            System.Text.StringBuilder stringbuilder = new System.Text.StringBuilder();
            // Example: an empty string becomes "12," and then "12,7,"; when splitting,
            // RemoveEmptyEntries drops the empty piece after the last comma.
            stringbuilder.Append(m_ppstrEventProductsByID.Value);
            stringbuilder.Append(_idItem.ToString());
            stringbuilder.Append(multipleIDsDelimiterCharList);

            m_ppstrEventProductsByID.SetValue(stringbuilder.ToString());
            TLog.Log("AddEventItem :" + m_ppstrEventProductsByID.Value);

        }

        /// <summary>
        /// Builds the pref handle and its PrefLongValueItem, then registers the item in the id,
        /// start-up and category indexes but not in m_csvSyncItemList. The handle is returned for
        /// the matching field.
        /// </summary>
        private PlayerPrefsLong InitPrefLongValueItem(ITEM_PREDEFINED_ID _idItem, string _key, long _defaultValue)
        {
            var pplCount = PlayerPrefsLong.Create(_key, _defaultValue);
            PrefLongValueItem item = new PrefLongValueItem(data.ItemDataManager.Instance.GetById(_idItem), pplCount);

            // add.
            m_itemById[(int)_idItem] = item;
            if (item.ConsumePlaceType == ITEM_CONSUME_PLACE_TYPE.GAME_START_UP)
            {
                m_gameStartupItemList.Add(item);
            }

            HashSet<Item> itemInCategory = null;
            m_itemByCategory.TryGetValue(item.CategoryType, out itemInCategory);
            if (itemInCategory == null)
            {
                itemInCategory = new HashSet<Item>();
                m_itemByCategory[item.CategoryType] = itemInCategory;
            }
            itemInCategory.Add(item);

            return pplCount;
        }

        /// <summary>
        /// Undoes each registration that AddItem made, so the item disappears from lookups and from
        /// the next CSV save.
        /// </summary>
        private void RemoveItem(Item _item)
        {
            m_itemById.Remove(_item.ID);

            if (_item.ConsumePlaceType == ITEM_CONSUME_PLACE_TYPE.GAME_START_UP)
            {
                m_gameStartupItemList.Remove(_item);
            }

            HashSet<Item> itemInCategory = null;
            m_itemByCategory.TryGetValue(_item.CategoryType, out itemInCategory);
            if (itemInCategory != null)
            {
                itemInCategory.Remove(_item);
                if (itemInCategory.Count == 0)
                {
                    m_itemByCategory.Remove(_item.CategoryType);
                }
            }

            m_csvSyncItemList.Remove(_item);
        }

        /// <summary>
        /// Rewrites the whole ItemList pref. The header matches the id and cnt properties of
        /// InventoryItemCSVData, giving for example "id,cnt\n501,3\n".
        /// </summary>
        private void SaveItemToPref()
        {
            // JSON 은 너무 무셔!!
            System.Text.StringBuilder stringbuilder = new System.Text.StringBuilder();
            stringbuilder.Append("id,cnt\n");

            foreach (var item in m_csvSyncItemList)
            {
                stringbuilder.Append(string.Format("{0},{1}\n", item.ID, item.Count));
            }

            m_ppstrNotPredefinedItemList.SetValue(stringbuilder.ToString());
        }
    }
}
