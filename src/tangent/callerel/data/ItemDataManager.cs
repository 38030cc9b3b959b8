/*
 * A singleton that loads item definitions from CSV and indexes them both by ID and by category.
 * Display strings are applied afterwards through ApplyDisplayString. That call only touches items
 * already loaded, so the item CSV has to be loaded before the string CSV.
 */
using System.Collections.Generic;

using UnityEngine;

using tangent.gamelib.localization;

using tangent.callerel.item;

namespace tangent.callerel.data
{
    public class ItemDataManager : DataLoader
    {
        private static ItemDataManager s_objSingleton;
        private Dictionary<int, ItemData> m_itemListById = new Dictionary<int, ItemData>();
        private Dictionary<ITEM_CATEGORY_TYPE, HashSet<ItemData>> m_itemListByCategory = new Dictionary<ITEM_CATEGORY_TYPE, HashSet<ItemData>>();

        private ItemDataManager()
        {
        }

        public static ItemDataManager Instance
        {
            get
            {
                if (s_objSingleton == null)
                {
                    s_objSingleton = new ItemDataManager();
                }
                return s_objSingleton;
            }
        }

        public override void DataClear()
        {
            if (m_itemListById != null)
            {
                m_itemListById.Clear();
            }
            if (m_itemListByCategory != null)
            {
                m_itemListByCategory.Clear();
            }
        }

        /// <summary>
        /// Dictionary.Add throws an ArgumentException on a duplicate ID, including when data is
        /// loaded twice without DataClear in between.
        /// </summary>
        public override void SetData(string strCSV)
        {
            Debug.Log("Item Data Loaded : " + strCSV);
            CSV2Class<ItemDataCSV> objCSV = new CSV2Class<ItemDataCSV>();
            objCSV.Load(strCSV);
            foreach (ItemDataCSV dataCSV in objCSV.All)
            {
                ItemData itemData = new ItemData(dataCSV);
                m_itemListById.Add(itemData.ID, itemData); // ID로 관리

                HashSet<ItemData> itemListByCategory = null;
                // A category's set is created when its first item arrives, so only categories that
                // have items get an entry.
                m_itemListByCategory.TryGetValue(itemData.CategoryType, out itemListByCategory);
                if (itemListByCategory == null)
                {
                    itemListByCategory = new HashSet<ItemData>();
                    m_itemListByCategory.Add(itemData.CategoryType, itemListByCategory);
                }
                itemListByCategory.Add(itemData);
            }
        }

        public ItemData GetById(ITEM_PREDEFINED_ID _idItem)
        {
            return GetById((int)_idItem);
        }

        /// <summary>
        /// Returns null for an unknown ID.
        /// </summary>
        public ItemData GetById(int _idItem)
        {
            ItemData itemData = null;
            m_itemListById.TryGetValue(_idItem, out itemData);
            return itemData;
        }

        /// <summary>
        /// Returns null for a category with no items; otherwise it returns the internal set itself.
        /// </summary>
        public HashSet<ItemData> GetByCategory(ITEM_CATEGORY_TYPE _categoryType)
        {
            HashSet<ItemData> itemListByType = null;
            m_itemListByCategory.TryGetValue(_categoryType, out itemListByType);
            return itemListByType;
        }

        /// <summary>
        /// Skips everything when no items are loaded yet. Rows whose ID resolves to an unknown item
        /// are ignored. The list is not kept, so after a language change the strings are only
        /// updated by calling this method again.
        /// </summary>
        public void ApplyDisplayString(List<DisplayStringCSV> _displayStringCSVList)
        {
            if (_displayStringCSVList == null) { return; }

            if (m_itemListById != null && m_itemListById.Count > 0)
            {
                // The current language name has to match a SUPPORTED_LANGUAGE_TYPE member, or
                // Enum.Parse throws.
                SUPPORTED_LANGUAGE_TYPE eCurrentLanguage = (SUPPORTED_LANGUAGE_TYPE)System.Enum.Parse(typeof(SUPPORTED_LANGUAGE_TYPE), LocalizationManager.Instance.Language);
                foreach (DisplayStringCSV displayStringCSV in _displayStringCSVList)
                {
                    ItemData itemData = null;
                    if (m_itemListById.TryGetValue(ItemDataCSV.ConvertItemId(displayStringCSV.ID), out itemData) == true)
                    {
                        itemData.DisplayString = displayStringCSV.GetStringByLanguage(eCurrentLanguage);
                    }
                }
            }
        }
    }
}
