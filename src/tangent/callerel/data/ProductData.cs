/*
 * Builds one shop product from a CSV row. ID, prerequisite, price, payment type, store SKU and
 * cash price are copied or converted directly. The item, count and bonus count go through a
 * virtual ParseItemData, so a multi-item subclass can read them differently. Create picks that
 * subclass when the row's ItemID holds the delimiter. Display text is filled in later through the
 * internal DisplayString setter, and cash price and currency code stay writable;
 * OfflineInAppProduct overwrites them.
 */
using System;
using UnityEngine;
using tangent.callerel.item;
using tangent.callerel.data;
using tangent.callerel.resource;

namespace tangent.callerel.data
{
    public class ProductData
    {
        public static string multipleItemDelimiterChar = ";";

        public static char[] multipleItemDelimiterCharList = { ';' };

        public const int PRODUCT_IT_COIN_2X_OBTAIN = 1000000;

        int m_id;
        ItemData m_itemData;
        int m_prerequisiteItemId;
        int m_prerequisiteItemCount;
        int m_count;
        int m_bonusCount;
        int m_price;
        ITEM_PREDEFINED_ID m_paymentType;
        protected string m_displayString;
        string m_strSKU;
        string m_strCurrencyCode;
        string m_strCashPrice;
        bool m_bConsumable;
        int m_expireTime;

        public ProductData(ProductDataCSVRow _csvRow)
        {
            m_id = Convert.ToInt32(_csvRow.ID);
            m_prerequisiteItemId = ItemDataCSV.ConvertItemId(_csvRow.PrerequisiteItemID);
            m_prerequisiteItemCount = _csvRow.PrerequisiteItemCount;
            m_price = _csvRow.Price;
            // Enum.Parse throws when the PaymentType text is not an ITEM_PREDEFINED_ID name, so a
            // bad row stops construction.
            m_paymentType = (ITEM_PREDEFINED_ID)Enum.Parse(typeof(ITEM_PREDEFINED_ID), _csvRow.PaymentType);

            // This is a virtual call from the constructor, so a subclass override runs before the
            // subclass's own constructor body.
            ParseItemData(_csvRow);
            m_strSKU = _csvRow.SKU;
            m_strCurrencyCode = _csvRow.CurrencyCode;
            m_strCashPrice = _csvRow.CashPrice;
            m_bConsumable = _csvRow.Consumable == 1;
            m_expireTime = _csvRow.ExpireTime;
        }

        public static ProductData Create(ProductDataCSVRow _csvRow)
        {
            // A delimiter anywhere in ItemID, as in "101;102", makes a SetProductData; a single ID
            // makes a plain product.
            if (_csvRow.ItemID.Contains(multipleItemDelimiterChar))
                return new SetProductData(_csvRow);
            else
                return new ProductData(_csvRow);
        }

        public int ID { get { return m_id; } }

        public virtual int ItemCount { get { return 1; } }

        public virtual ItemData ItemData { get { return m_itemData; } }

        public int PrerequisiteItemID { get { return m_prerequisiteItemId; } }

        public int PrerequisiteItemCount { get { return m_prerequisiteItemCount; } }

        public virtual int Count { get { return m_count; } }

        public virtual int BonusCount { get { return m_bonusCount; } }

        public int Price { get { return m_price; } }

        public ITEM_PREDEFINED_ID PaymentType { get { return m_paymentType; } }

        public string SKU { get { return m_strSKU; } }

        public string CurrencyCode
        {
            get { return m_strCurrencyCode; }
            set { m_strCurrencyCode = value; }
        }

        public string CashPrice
        {
            get { return m_strCashPrice; }
            set { m_strCashPrice = value; }
        }

        public bool Consumable { get { return m_bConsumable; } }

        public int ExpireTime { get { return m_expireTime; } }

        /// <summary>
        /// Looked up from ResourceManager on each read, not cached.
        /// </summary>
        public Sprite IconSprite { get { return ResourceManager.Instance.GetIcon(this); } }

        public virtual string DisplayString
        {
            get { return m_displayString; }
            internal set { m_displayString = value; }
        }

        protected virtual void ParseItemData(ProductDataCSVRow _csvRow)
        {
            m_itemData = ItemDataManager.Instance.GetById(ItemDataCSV.ConvertItemId(_csvRow.ItemID));
            // Empty Count or BonusCount cells become 0; any other text must convert to int or
            // Convert.ToInt32 throws.
            m_count = !string.IsNullOrEmpty(_csvRow.Count) ? Convert.ToInt32(_csvRow.Count) : 0;
            m_bonusCount = !string.IsNullOrEmpty(_csvRow.BonusCount) ? Convert.ToInt32(_csvRow.BonusCount) : 0;
        }
    }
}
