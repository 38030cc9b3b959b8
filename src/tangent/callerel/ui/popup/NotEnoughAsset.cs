/*
 * Popup shown when the player lacks enough of an asset for a price, with title text for COIN and
 * PEANUT. Open pushes it onto the back-button stack, shows it and computes the shortfall, then
 * picks the smallest game-cash product of that item whose total exceeds the shortfall; if there is
 * none, it closes at once with CANCEL. The chosen product goes into the inherited
 * m_objProductData, which the inherited OnClick_Purchase buys. Close pops the stack, hides the
 * popup and reports the result to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.item;

namespace tangent.callerel.ui.popup
{
    public class NotEnoughAsset : ProductItem, BackButtonHandler.IBackButtonReceiver
    {
        public enum RESULT
        {
            CANCEL,
            OK,
            MAX,
        }

        public delegate void ON_CLOSE_POPUP(RESULT eResult);

        public Image i_imgIcon;
        public Text i_txtTitle;
        public Text i_txtDescription;

        bool m_bOpened = false;
        ON_CLOSE_POPUP m_fnOnClosePopup = null;

        public bool bOpened
        {
            get { return m_bOpened; }
        }

        void Awake()
        {
            if (!m_bOpened)
            {
                gameObject.SetActive(false);
            }
        }

        public void Open(ProductData objProductData, ON_CLOSE_POPUP fnOnClosePopup = null)
        {
            // Forwards the product's payment type and price.
            Open(objProductData.PaymentType, objProductData.Price, fnOnClosePopup);
        }

        public void Open(ITEM_PREDEFINED_ID ePaymentType, long lPrice, ON_CLOSE_POPUP fnOnClosePopup = null)
        {
            Debug.Log("NotEnoughAsset_Open==============");

            BackButtonHandler.Instance.Push(this);

            m_bOpened = true;
            gameObject.SetActive(true);
            // The callback is stored before Init because Init may close at once, and that Close
            // invokes it with CANCEL.
            m_fnOnClosePopup = fnOnClosePopup;
            Init(ePaymentType, lPrice);
        }

        public void Close(RESULT result)
        {
            BackButtonHandler.Instance.Pop(this);
            CloseForce();

            if (m_fnOnClosePopup != null)
            {
                m_fnOnClosePopup(result);
            }
        }

        public void CloseForce()
        {
            m_bOpened = false;
            gameObject.SetActive(false);
        }

        public void OnClick_BackButton()
        {
            Close(RESULT.CANCEL);
        }

        public void OnClick_Close()
        {
            Close(RESULT.CANCEL);
        }

        public void OnClick_Buy()
        {
            Close(RESULT.OK);
            // The result is reported and the popup hidden first; then the purchase runs on the
            // product that Init stored.
            OnClick_Purchase();
        }

        void Init(ITEM_PREDEFINED_ID ePaymentType, long lPrice)
        {
            long lMyAsset = Inventory.Instance.GetItemCount(ePaymentType);
            // Shortfall: a price of 500 with 120 held gives 380.
            long lNeedCount = lPrice - lMyAsset;

            ProductData objNeedItemProduct = GetAssetProduct((int)ePaymentType, lNeedCount);

            if (objNeedItemProduct == null)
            {
                //필요한 아이템 패키지가 없는 경우 닫기
                Close(RESULT.CANCEL);
                return;
            }

            int nTotalCount = objNeedItemProduct.Count + objNeedItemProduct.BonusCount;
            // Cash products show their CashPrice text; other products show the numeric Price.
            string strPrice = objNeedItemProduct.PaymentType == ITEM_PREDEFINED_ID.CASH ? 
                objNeedItemProduct.CashPrice  : 
                objNeedItemProduct.Price.ToString();

            i_imgIcon.sprite = ItemDataManager.Instance.GetById(ePaymentType).IconSprite;

            string strTitle = string.Empty;
            string strDescription = string.Empty;
            
            switch (ePaymentType)
            {
                case ITEM_PREDEFINED_ID.COIN:
                    strTitle = LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_NOT_ENOUGH_ASSET_TITLE_COIN").Text;
                    strDescription = string.Format(
                        LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_NOT_ENOUGH_ASSET_CONTENT_COIN").Text,
                        lNeedCount,     //based on my current coins
                        nTotalCount,
                        strPrice);
                    break;
                // The PEANUT case sets only the title, so its description stays empty.
                case ITEM_PREDEFINED_ID.PEANUT:
                    strTitle = LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_NOT_ENOUGH_ASSET_TITLE_DIA").Text;
                    break;
            }

            i_txtTitle.text = strTitle;
            i_txtDescription.text = strDescription;

            m_objProductData = objNeedItemProduct;
        }

        ProductData GetAssetProduct(int nNeedItemID, long lNeedItemCount)
        {
            ProductData objAssetProduct = null;
            foreach (ProductData objProduct in ProductDataManager.Instance.GetList(ITEM_CATEGORY_TYPE.GAME_CASH))
            {
                long lProductTotalCount = objProduct.Count + objProduct.BonusCount;
                // The total must strictly exceed the shortfall: for a need of 380, a 380 pack is
                // skipped and a 500 pack qualifies.
                if (objProduct.ItemData.ID == nNeedItemID && lProductTotalCount > lNeedItemCount)
                {
                    // Keeps the qualifying product with the smallest total; because the comparison
                    // is strict, the first in list order wins a tie.
                    if (objAssetProduct == null || (objAssetProduct.Count + objAssetProduct.BonusCount) > lProductTotalCount)
						objAssetProduct = objProduct;
                }
            }
            return objAssetProduct;
        }
    }
}
