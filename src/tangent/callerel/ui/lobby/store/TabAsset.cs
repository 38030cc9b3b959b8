/*
 * Store tab for paid currency. Opening it first settles an in-app purchase that finished earlier,
 * then adds SetData to the static OnResetData delegate, which Close removes again. It builds the
 * list only on its first open. SetData clears the holder and rebuilds it with event products
 * followed by GAME_CASH products, so invoking OnResetData redraws every open asset tab.
 */
using UnityEngine;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.callerel.ui.popup;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.store
{
    public class TabAsset : TabWindow
    {
        public
        delegate void ON_RESET_DATA();
        /// <summary>
        /// Static and shared by every TabAsset: each OnOpen adds its SetData and each Close removes
        /// it.
        /// </summary>
        public static ON_RESET_DATA OnResetData = null;

        public Text i_txtTitle;

        public Transform i_tfmItemHolder;

        // Event
        public EventProductList i_objEventProductList;

        // Asset
        public RegularProductList i_objRegularProductList;

        // Refund
        public GameObject i_objRefund;

        private bool m_bInit;

        void Awake()
        {
            m_bInit = false;

            i_txtTitle.text = LocalizationManager.Instance.GetPhrase("UI", "STORE_TITLE").Text;

            // The refund panel shows only when the localization language string equals the name of
            // SystemLanguage.Korean.
            if(string.Compare(LocalizationManager.Instance.Language, SystemLanguage.Korean.ToString()) == 0)
            {
                i_objRefund.SetActive(true);
            }
            else
            {
                i_objRefund.SetActive(false);
            }
        }
        
        protected override void OnOpen()
        {
            #region 인앱결제 상품 너무 빨리누르면 구매 두번됨
            // 인앱결제 상품을 너무 빨리눌러서 사지 말라고 이벤트도 넣어지고, 구매성공했다는 이벤트도 넣어져가지고
            // 구매했다는 이벤트 클리어 못해서 구매했다구 나옴
            if(SharedData.Instance.GetInAppPurchaseState() == SharedData.InAppPurchaseState.PurchaseSuccess)
            {
                // Add Item
                ProductData objProductData = ProductDataManager.Instance.GetById(SharedData.Instance.GetInAppPurchaseId());
                // Granting the item and then writing id -1 with SaveSuccess means the next open no
                // longer sees PurchaseSuccess and cannot grant the same product twice.
                ProductDataManager.Instance.AddProductToInventory(objProductData);

                // UI
                SharedData.Instance.inAppPurchaseState = string.Format("{0};{1}", -1, (int)SharedData.InAppPurchaseState.SaveSuccess);
                ConfirmPopup.Instance.Open(string.Empty, LocalizationManager.Instance.GetPhrase("UI", "NOTIGY_INAPP_PURCHASE_SUCCESS").Text, null);
            }
            #endregion

            #region Event setting
            // data event
            OnResetData += SetData;

            // set data once
            if (!m_bInit)
            {
                SetData();

                m_bInit = true;
            }
            #endregion
        }

        public override void Close()
        {
            base.Close();
            OnResetData -= SetData;
        }

        public void SetData()
        {
            // The event list and the regular list share the holder, so clearing it first keeps a
            // redraw from duplicating rows.
            GameObjectTool.RemoveAllChild(i_tfmItemHolder);
            
            CreateEventProductList();

            CreateRegularProductList();
        }

        void CreateEventProductList()
        {
            i_objEventProductList.SetData(i_tfmItemHolder);
        }

        void CreateRegularProductList()
        {
            string strTitle = LocalizationManager.Instance.GetPhrase("UI", "SHOP_SUBTITLE_STORE").Text;
            i_objRegularProductList.SetData(i_tfmItemHolder, ITEM_CATEGORY_TYPE.GAME_CASH, strTitle);
        }
        
    }
}
