/*
 * Store row for a consumable item: icon, name, price and a state line showing how many the player
 * holds. It subscribes to the inventory's ADD and CONSUME events for its item so the state line
 * follows the count, and unsubscribes in OnDestroy using the same item ID.
 */
using System;
using tangent.gamelib;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.gamelib.localization;
using tangent.callerel.resource;
using tangent.callerel.ui.lobby;
using tangent.callerel.ui.popup;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.store
{
    public class SingleUseProductItem : ProductItem, IRegularProductItem
    {
        public Image i_imgIcon;
        public Text i_txtName;
        public Text i_txtState;
        
        public void SetData(ProductData objData)
        {
            // Listeners are keyed by the item ID, which OnDestroy later reads back from
            // m_objProductData to remove them.
            AddEventListener_ChangeItemAmount(objData.ItemData.ID);

            m_objProductData = objData;
            SetData(objData.ItemData.ID, objData.DisplayString);
            SetStateString();
        }

        void SetData(int nItemID, string strName)
        {
            this.i_imgIcon.sprite = ResourceManager.Instance.GetIcon(nItemID);
            this.i_txtName.text = strName;
            SetPrice();
        }

        void SetStateString()
        {
            string strResult = string.Empty;
            // The DICE item shows a fixed random-box description instead of a held count; every
            // other item formats its current inventory count into the localized phrase.
            if(m_objProductData.ItemData.ID != (int)ITEM_PREDEFINED_ID.DICE)
                strResult = string.Format(LocalizationManager.Instance.GetPhrase("UI", "SHOP_ITEM_DESCRIPTION_REMAIN_COUNT").Text, Inventory.Instance.GetItem(m_objProductData.ItemData.ID).Count);
            else 
                strResult = LocalizationManager.Instance.GetPhrase("UI", "SHOP_ITEM_DESCRIPTION_RANDOM_BOX").Text;
            
            this.i_txtState.text = strResult;
        }

        void AddEventListener_ChangeItemAmount(int nItemID)
        {
            Inventory.Instance.EventManager.AddListener(InventoryEventType.ADD, nItemID, OnChange_ItemAmount);
            Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, nItemID, OnChange_ItemAmount);
        }

        void OnDestroy()
        {
            // A row that never got SetData registered no listeners, so there is nothing to remove.
            if (m_objProductData != null)
            {
                Inventory.Instance.EventManager.RemoveListener(InventoryEventType.ADD, m_objProductData.ItemData.ID, OnChange_ItemAmount);
                Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, m_objProductData.ItemData.ID, OnChange_ItemAmount);
            }
        }

        public void OnChange_ItemAmount(Item objItem, long lCountDelta)
        {
            SetStateString();
        }
    }
}
