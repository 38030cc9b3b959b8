/*
 * Popup for the ride item's product that shows the owned ride count and, through the inherited
 * ProductItem, its price. Awake loads the product data and listens for ride additions so the count
 * refreshes while open. Open and Close push and pop the popup on the back-button stack.
 */
using tangent.callerel.item;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.popup
{
    public class VehiclePopup : ProductItem, BackButtonHandler.IBackButtonReceiver
    {
        public Text i_txtCount;

        /// <summary>
        /// Set before SetActive(true) in Open, so on a first activation Awake sees true and does
        /// not hide the popup again.
        /// </summary>
        private bool m_bOpened = false;

        void Awake()
        {
            // Registered on first activation only; OnDestroy removes the same listener with the
            // same event type and item.
            Inventory.Instance.EventManager.AddListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.T_USE_RIDE, OnAddRide);
            m_objProductData = tangent.callerel.data.ProductDataManager.Instance.GetByItemID(ITEM_PREDEFINED_ID.T_USE_RIDE);
            if (m_bOpened == false)
            {
                this.gameObject.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.T_USE_RIDE, OnAddRide);
        }

        public void Open()
        {
            Debug.Log("VehiclePopup_Open===============");
            BackButtonHandler.Instance.Push(this, false);
            m_bOpened = true;
            this.gameObject.SetActive(true);
            UpdateUI();
        }

        public void Close()
        {
            BackButtonHandler.Instance.Pop(this);
            CloseForce();
        }

        public void CloseForce()
        {
            m_bOpened = false;
            this.gameObject.SetActive(false);
            
        }

        public void OnClick_BackButton()
        {
            Close();
        }

        public void OnClick_Close()
        {
            Close();
        }

        public void OnAddRide(Item objItem, long lUseCount)
        {
            UpdateUI_Count();
        }

        private void UpdateUI()
        {
            UpdateUI_Count();
            SetPrice();
        }

        private void UpdateUI_Count()
        { 
            i_txtCount.text = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.T_USE_RIDE).ToString();
        }
    }
}
