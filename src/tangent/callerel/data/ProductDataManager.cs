/*
 * Keeps the loaded shop catalogue and carries out purchases. SetData parses product CSV text
 * through ProductData.Create into two dictionaries, plain products and multi-item set products,
 * and collects cash-paid ones in an in-app list. Display strings that arrive before the products
 * are held and applied once SetData runs. Buy spends coins or peanuts directly, or hands cash
 * products to BillingManager with OnResult_Billing as the callback; the two share one stored
 * result callback. Purchases are granted through AddProductToInventory, while costumes and
 * vehicles are bought by separate methods that raise static events.
 */
using System;
using System.Collections.Generic;
using tangent.gamelib.localization;
using tangent.callerel.billing;
using tangent.callerel.item;
using tangent.callerel.ui.popup;
using tangent.callerel.resource;
using UnityEngine;

namespace tangent.callerel.data
{
    public class ProductDataManager : DataLoader
    {
        private static ProductDataManager s_objSingleton;
        public static ProductDataManager Instance
        {
            get
            {
                if (s_objSingleton == null)
                    s_objSingleton = new ProductDataManager();
                return s_objSingleton;
            }
        }

        public delegate void ON_BUY_COSTUME(int nCharacterID, int nCostumeID);
        static public event ON_BUY_COSTUME Event_OnBuyCostume;

        public delegate void ON_BUY_VEHICLE(int nVehicleID, int nOptionIndex);
        static public event ON_BUY_VEHICLE Event_OnBuyVehicle;

        /// <summary>
        /// Only plain products are scanned, so set products are never returned; the NULL category
        /// matches every category.
        /// </summary>
        public ProductData[] GetList(ITEM_CATEGORY_TYPE _itemCategoryType)
        {
            List<ProductData> listReturn = new List<ProductData>();
            foreach (ProductData objProduct in m_productById.Values)
            {
                if (_itemCategoryType == ITEM_CATEGORY_TYPE.NULL || objProduct.ItemData.CategoryType == _itemCategoryType)
                {
                    // A product with a prerequisite is listed only when the player holds exactly
                    // PrerequisiteItemCount of that item, or holds none of it and the count is 0.
                    // With a count of 2, holding 1 or 3 hides the product.
                    if (objProduct.PrerequisiteItemID > 0)
                    {
                        Item objItem = Inventory.Instance.GetItem(objProduct.PrerequisiteItemID);
                        if ((objItem != null && objItem.Count == objProduct.PrerequisiteItemCount) || (objItem == null && objProduct.PrerequisiteItemCount == 0))
                            listReturn.Add(objProduct);
                    }
                    else
                        listReturn.Add(objProduct);
                }
            }
            return listReturn.ToArray();
        }

        public ProductData[] GetList()
        {
            return GetList(ITEM_CATEGORY_TYPE.NULL);
        }
        
        public SetProductData[] GetEventProductList()
        {
            // Returns every set product, in dictionary order.
            List<SetProductData> listReturn = new List<SetProductData>(m_setProductById.Values);
            return listReturn.ToArray();
        }

        public ProductData[] GetRunningProductList()
        {
            // 可能进入runningState的productList
            ITEM_PREDEFINED_ID[] idList = {
                ITEM_PREDEFINED_ID.T_USE_RIDE,
                ITEM_PREDEFINED_ID.T_2X_OBTAIN_START,
                ITEM_PREDEFINED_ID.T_MEGA_HEAD_START,
                ITEM_PREDEFINED_ID.T_RIDE_COOLTIME_REDUCER,
                ITEM_PREDEFINED_ID.T_RIDE_TIME_BOOSTER,
            };

            List<ProductData> listReturn = new List<ProductData>();
            foreach (ProductData objEach in m_productById.Values)
            {
                // Matches on the product's item ID, so any plain product whose item is one of
                // these in-run items is included.
                if(Array.Exists(idList, eID => (int)eID == objEach.ItemData.ID))
                    listReturn.Add(objEach);
            }
            return listReturn.ToArray();
        }

        public ProductData GetById(int _idProduct)
        {
            ProductData objReturn = null;
            m_productById.TryGetValue(_idProduct, out objReturn);
            return objReturn;
        }

        public ProductData GetByItemID(ITEM_PREDEFINED_ID eItemID)
        {
            // Returns the first plain product for this item whose ItemCount is 1; dictionary
            // enumeration order decides which one when several match.
            foreach (ProductData objEach in m_productById.Values)
            {
                if (objEach.ItemData.ID == (int)eItemID &&
                    objEach.ItemCount == 1)
                    return objEach;
            }
            return null;
        }

        public SetProductData GetSetProductDataByID( int nID )
        {
            // Uses the indexer, so an ID with no set product throws KeyNotFoundException instead
            // of returning null.
            return m_setProductById[nID];
        }

        public ProductData GetSuccessional(ProductData _productData)
        {
            ProductData objReturn = null;
            // Only upgrades have a successor: the product whose ID is one higher, if it is also an
            // upgrade. For product 301 that is 302; any other category gives null.
            if (_productData.ItemData.CategoryType == ITEM_CATEGORY_TYPE.UPGRADE)
            {
                objReturn = GetById(_productData.ID + 1);
                if (objReturn != null && objReturn.ItemData.CategoryType != _productData.ItemData.CategoryType)
                    objReturn = null;
            }
            return objReturn;
        }

        /// <summary>
        /// Plain products keyed by product ID; SetData replaces both dictionaries with new ones.
        /// </summary>
        Dictionary<int, ProductData> m_productById;

        Dictionary<int, SetProductData> m_setProductById;

        /// <summary>
        /// Display-string rows received before any plain product was loaded; set to null once they
        /// are applied.
        /// </summary>
        List<DisplayStringCSV> m_displayStringCSVList;

        public override void DataClear()
        {
            if (m_productById != null)
            {
                m_productById.Clear();
            }

            if(m_setProductById != null )
            {
                m_setProductById.Clear();
            }

            if (m_displayStringCSVList != null)
                m_displayStringCSVList.Clear();

            // Emptied only here; SetData appends to this list without clearing it.
            if (m_InAppProductList != null)
                m_InAppProductList.Clear();
        }

        public override void SetData(string strCSV)
        {
            m_productById = new Dictionary<int, ProductData>();
            m_setProductById = new Dictionary<int, SetProductData>();

            Debug.Log("Product Data Loaded : " + strCSV);

            var objCSV2Class = new CSV2Class<ProductDataCSVRow>();
            objCSV2Class.Load(strCSV);
            // A later row with an ID already used overwrites the earlier product in its
            // dictionary.
            foreach (ProductDataCSVRow objEachRow in objCSV2Class.All)
            {
                ProductData objProductData = ProductData.Create(objEachRow);

                if (objProductData is SetProductData)
                    m_setProductById[objProductData.ID] = objProductData as SetProductData;
                else
                    m_productById[objProductData.ID] = objProductData;

                // Cash products of either kind are collected for SetInAppPrice and
                // OfflineInAppProduct.
                if (objProductData.PaymentType == ITEM_PREDEFINED_ID.CASH)
                    m_InAppProductList.Add(objProductData);
            }

            // Applies display strings that ProductDataStringLoader delivered before the products
            // existed.
            if (m_displayStringCSVList != null)
                ApplyDisplayString(m_displayStringCSVList);
        }

        List<ProductData> m_InAppProductList = new List<ProductData>();

        /// <summary>
        /// Sets every cash product's price text to "BUY" and clears its currency code, then writes
        /// the same objects back through SetInAppPrice.
        /// </summary>
        public void OfflineInAppProduct()
        {
            for (int i = 0; i < m_InAppProductList.Count; ++i)
            {
                m_InAppProductList[i].CashPrice = "BUY";
                m_InAppProductList[i].CurrencyCode = string.Empty;
                SetInAppPrice(m_InAppProductList[i].ID, m_InAppProductList[i]);
            }
        }

        /// <summary>
        /// Replaces an existing entry only and never adds one. Set products are keyed by their own
        /// ID, plain products by the id argument.
        /// </summary>
        public void SetInAppPrice(int id, ProductData productData)
        {
            if (productData is SetProductData)
            {
                if (m_setProductById.ContainsKey(productData.ID)) { m_setProductById[productData.ID] = productData as SetProductData; }
            }
            else
            {
                if (m_productById.ContainsKey(id)) { m_productById[id] = productData; }
            }
        }

        public List<ProductData> GetInAppProductList()
        {
            return m_InAppProductList;
        }

        public void Buy(ProductData _productToBuy, Action<BUY_RESULT_TYPE> fnOnBuyResult)
        {
            // Stored for OnResult_Billing and the offline popup; a second Buy before the first
            // one's result arrives replaces the callback the first caller passed.
            m_BuyResultCallBack = fnOnBuyResult;
            BUY_RESULT_TYPE eResult = BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT;
            switch (_productToBuy.PaymentType)
            {
                case ITEM_PREDEFINED_ID.CASH:
                    // Offline, a popup is shown and the failure is reported only when the player
                    // presses OK. Online, the purchase is handed to BillingManager with
                    // OnResult_Billing as its callback.
                    if (!SharedData.Instance.isOnline)
                    {
                        ConfirmPopup.Instance.Open(string.Empty, LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_NETWORK_CONNECT").Text, (result) =>
                        {
                            if (result == ConfirmPopup.RESULT.OK)
                                m_BuyResultCallBack(BUY_RESULT_TYPE.FAIL_BILLING_PROCESS_FAIL);
                        }, ConfirmPopup.BUTTON_TYPE.OK, false, false);
                    }
                    else
                        BillingManager.Instance.PurchaseProduct(_productToBuy.ID, OnResult_Billing);
                    // Both cash branches end here, so the immediate callback below is skipped.
                    eResult = BUY_RESULT_TYPE.WAIT_CALLBACK;
                    break;

                case ITEM_PREDEFINED_ID.COIN:
                    // The price is charged first, and the product is added only when ConsumeItem
                    // returns true.
                    if (Inventory.Instance.ConsumeItem(ITEM_PREDEFINED_ID.COIN, (long)_productToBuy.Price))
                    {
                        AddProductToInventory(_productToBuy);
                        eResult = BUY_RESULT_TYPE.SUCCESS;
                    }
                    else
                    {
                        eResult = BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_COIN;
                    }
                    break;

                case ITEM_PREDEFINED_ID.PEANUT:
                    if (Inventory.Instance.ConsumeItem(ITEM_PREDEFINED_ID.PEANUT, (long)_productToBuy.Price))
                    {
                        AddProductToInventory(_productToBuy);
                        eResult = BUY_RESULT_TYPE.SUCCESS;
                    }
                    else
                    {
                        eResult = BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_KEY;
                    }
                    break;
            }
            
            // Payment types other than cash, coin and peanut fall through with
            // FAIL_INVALID_ARGUMENT and are reported at once.
            if (eResult != BUY_RESULT_TYPE.WAIT_CALLBACK)
                fnOnBuyResult(eResult);
        } 

        public void OnResult_Billing(ProductData objProductData, BillingManager.BILLING_RESULT eResult)
        {
            TLog.LogError("OnResult_Billing : " + eResult.ToString());
            // Any billing result not handled below is reported as FAIL_INVALID_ARGUMENT.
            BUY_RESULT_TYPE eResult2 = BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT;
            switch (eResult)
            {
                case BillingManager.BILLING_RESULT.Fail:
                    eResult2 = BUY_RESULT_TYPE.FAIL_BILLING_PROCESS_FAIL;
                    break;

                case BillingManager.BILLING_RESULT.Success:
                    // Records the purchase as "ID;1" before the items are granted; for product 42
                    // this is the text "42;1".
                    SharedData.Instance.inAppPurchaseState = string.Format("{0};{1}", objProductData.ID, 1);
                    AddProductToInventory(objProductData);
                    eResult2 = BUY_RESULT_TYPE.SUCCESS;
                    break;

                case BillingManager.BILLING_RESULT.Cancel:
                    eResult2 = BUY_RESULT_TYPE.FAIL_BILLING_CANCELED;
                    break;
            }
            // Uses the callback saved by the latest Buy call, not one tied to this product.
            m_BuyResultCallBack(eResult2);
        }

        public void AddProductToInventory(ProductData _productToBuy)
        {
            if (_productToBuy is SetProductData)
            {
                var objSetProductData = _productToBuy as SetProductData;
                // The set itself is recorded as an event product before its items are added.
                Inventory.Instance.AddEventProduct(objSetProductData.ID);

                for (int i = 0; i < objSetProductData.ItemCount; ++i)
                {
                    var productItemData = objSetProductData.ItemDataList[i];
                    // Each item gets its count plus bonus, so a count of 3 and a bonus of 1 adds
                    // 4.
                    var productItemCount = objSetProductData.CountList[i] + objSetProductData.BonusCountList[i];

                    AddProductToInventory(productItemData.ID, productItemCount);
                }
            }
            else
            {
                int nProductCount = _productToBuy.Count + _productToBuy.BonusCount;

                AddProductToInventory(_productToBuy.ItemData.ID, nProductCount);
            }
        }
        private void AddProductToInventory(int nItemID, int nCount)
        {
            Inventory.Instance.AddItem(nItemID, (long)nCount);

            // One common mystery box is pushed per call whatever the count, so a product granting
            // 5 boxes pushes one.
            if (nItemID == (int)ITEM_PREDEFINED_ID.MYSTERY_BOX)
            {
                MysteryBoxManager.Instance.PushMysteryBox(MysteryBoxManager.MysteryBoxType.COMMON);
            }

            // User tasks are told about every item granted, including each item of a set.
            UserTaskManager.Instance.OnBuyItem(nItemID, nCount);
        }

        private Action<BUY_RESULT_TYPE> m_BuyResultCallBack;

        public BUY_RESULT_TYPE BuyCostume(int _idCharacter, int _idCostume)
        {
            CostumeData objCostumeData = CostumeDataManager.Instance.GetCostumeData(_idCharacter, _idCostume);
            if (objCostumeData == null)
                return BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT;

            // Costumes flagged NeedBaseCostume require the character to own costume 0 first.
            if (objCostumeData.NeedBaseCostume == true && CharacterInventory.Instance.HasCostume(_idCharacter, 0) == false)
                return BUY_RESULT_TYPE.FAIL_NEED_BASE_COSTUME;

            // Payment is taken before the costume is granted; any payment type except coin or
            // peanut is refused without charging.
            switch ((ITEM_PREDEFINED_ID)objCostumeData.PaymentType)
            {
                case ITEM_PREDEFINED_ID.COIN:
                    if (Inventory.Instance.ConsumeItem((ITEM_PREDEFINED_ID)objCostumeData.PaymentType, (long)objCostumeData.Price) == false)
                        return BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_COIN;
                    break;

                case ITEM_PREDEFINED_ID.PEANUT:
                    if (Inventory.Instance.ConsumeItem((ITEM_PREDEFINED_ID)objCostumeData.PaymentType, (long)objCostumeData.Price) == false)
                        return BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_KEY;
                    break;

                default:
                    return BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT;
            }

            // The event fires only after the costume has been added.
            CharacterInventory.Instance.AddCostume(_idCharacter, _idCostume, true);
            if (Event_OnBuyCostume != null)
                Event_OnBuyCostume(_idCharacter, _idCostume);
            return BUY_RESULT_TYPE.SUCCESS;
        }

        public BUY_RESULT_TYPE BuyVehicle(int _vehicleID, int _optionIndex)
        {
            var vehicleData = VehicleDataManager.Instance.GetVehicleData(_vehicleID);
            // Option index 0 buys the vehicle itself and is refused if it is already owned; a
            // higher index buys an option and requires owning the vehicle.
            if( vehicleData == null || (_optionIndex == 0 && VehicleInventory.Instance.HasVehicle(_vehicleID)) || (_optionIndex > 0 && !VehicleInventory.Instance.HasVehicle(_vehicleID)) )
                return BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT;

            // Payment type and price are read from the option returned by GetOption.
            VehicleOptionData objOption = vehicleData.GetOption();
            if (objOption == null)
                return BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT;

            switch (objOption.PaymentType)
            {
                case ITEM_PREDEFINED_ID.COIN:
                    if (Inventory.Instance.ConsumeItem(objOption.PaymentType, (long)objOption.Price) == false)
                        return BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_COIN;
                    break;

                case ITEM_PREDEFINED_ID.PEANUT:
                    if (Inventory.Instance.ConsumeItem(objOption.PaymentType, (long)objOption.Price) == false)
                        return BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_KEY;
                    break;

                default:
                    return BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT;
            }

            // The vehicle or option is granted and the event raised only after payment succeeds.
            if (_optionIndex == 0)
            {
                VehicleInventory.Instance.AddVehicle(_vehicleID, true);
            }
            else
            {
                VehicleInventory.Instance.AddVehicleOption(_vehicleID, _optionIndex);
            }
            if (Event_OnBuyVehicle != null)
                Event_OnBuyVehicle(_vehicleID, _optionIndex);

            return BUY_RESULT_TYPE.SUCCESS;
        }

        public void ApplyDisplayString(List<DisplayStringCSV> _displayStringCSVList)
        {
            if (_displayStringCSVList == null)
                return;

            // Strings are applied only once plain products exist; otherwise the list is kept and
            // SetData applies it later, so the two loaders may run in either order.
            if (m_productById != null && m_productById.Count > 0)
            {
                // Parsed outside the try, so a language name that is not a SUPPORTED_LANGUAGE_TYPE
                // throws for the whole call.
                SUPPORTED_LANGUAGE_TYPE eLanguage = (SUPPORTED_LANGUAGE_TYPE)Enum.Parse(typeof(SUPPORTED_LANGUAGE_TYPE), LocalizationManager.Instance.Language);
                foreach (DisplayStringCSV objDisplayStringCSV in _displayStringCSVList)
                {
                    // A row that fails, such as one whose ID is not a number, is skipped and the
                    // remaining rows still apply.
                    try
                    {
                        int nIdProduct = Convert.ToInt32(objDisplayStringCSV.ID);
                        ProductData productData = null;
                        SetProductData setProductData = null;

                        // An ID is matched against plain products first, then set products; IDs
                        // found in neither are ignored.
                        if (m_productById.TryGetValue(nIdProduct, out productData))
                        {
                            productData.DisplayString = objDisplayStringCSV.GetStringByLanguage(eLanguage);
                        }
                        else if (m_setProductById.TryGetValue(nIdProduct, out setProductData))
                        {
                            setProductData.DisplayString = objDisplayStringCSV.GetStringByLanguage(eLanguage);
                        }
                    }
                    catch { }
                }

                // Cleared so SetData does not apply the same strings again.
                m_displayStringCSVList = null;
            }
            else
                m_displayStringCSVList = _displayStringCSVList;
        }
    }
}
