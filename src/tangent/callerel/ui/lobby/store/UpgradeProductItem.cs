/*
 * Store row for a permanent upgrade, whose level is the inventory count of the upgrade item, shown
 * as lit gauge segments. At the maximum level the row swaps its price and button for a full label.
 * After a successful purchase it redraws with the next product from ProductDataManager, and
 * SetPurchasable redraws it from the UPGRADE list entry for the same item.
 */
using tangent.gamelib;
using tangent.callerel.constant;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.gamelib.localization;
using tangent.callerel.resource;
using tangent.callerel.ui.popup;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.store
{
    public class UpgradeProductItem : ProductItem, IRegularProductItem
    {
        public Image i_imgIcon;
        public Text i_txtName;
        public Transform i_tfmGageHolder;
        public Button i_btnPurchase;
        public Text i_txtFull;


        public void SetData(ProductData objData)
        {
            m_objProductData = objData;

            long lUpgradeCount = 0;
            Item objItem = Inventory.Instance.GetItem(objData.ItemData.ID);
            // No inventory entry means level 0.
            if(objItem != null)
            {
                lUpgradeCount = objItem.Count;
            }

            SetData(objData.ItemData.ID, objData.ItemData.DisplayString, lUpgradeCount, objData.DisplayString);

            // Only an exact match with MAX_UPGRADE_COUNT counts as full.
            if(lUpgradeCount == GameConstant.MAX_UPGRADE_COUNT)
            {
                SetFullUpgrade();
            }
            else
            {
                i_txtFull.gameObject.SetActive(false);
            }
        }

        void SetData(int nItemID, string strName, long lUpgradeCount, string strDescription)
        {
            this.i_imgIcon.sprite = ResourceManager.Instance.GetIcon( nItemID );
            this.i_txtName.text = strName;

            SetPrice();

            // All segments are switched off, then one inactive child is switched on per level:
            // level 3 with five segment children lights three of them. Levels past the number of
            // children find no inactive child and change nothing.
            GameObjectTool.DisableAllChild(i_tfmGageHolder);

            // 인벤에 구매한 갯수만 정상적으로 저장됨.
            while(lUpgradeCount > 0)
            {
                GameObject objItem = GameObjectTool.FindFirstSelfInactiveChild(i_tfmGageHolder);
                if (objItem != null)
                {
                    objItem.SetActive(true);
                }

                --lUpgradeCount;
            }
        }
        
        void SetFullUpgrade()
        {
            Debug.LogWarning("Upgrade 더 이상 못할 경우, Button Disable 하고, 나머지 UI도 바꿔줘야 함");

            this.i_txtPrice.gameObject.SetActive(false);
            this.i_btnPurchase.gameObject.SetActive(false);
            this.i_txtFull.gameObject.SetActive(true);
        }

        public override void SetPurchasable()
        {
            // Both store tabs list the upgrades: a shown row sells the next level the inventory holds.
            ProductData objData = System.Array.Find(ProductDataManager.Instance.GetList(ITEM_CATEGORY_TYPE.UPGRADE), p => p.ItemData.ID == m_objProductData.ItemData.ID);
            if (objData != null)
                SetData(objData);
        }

        public override void OnClick_Purchase()
        {
            // The product and its ID are stored on InGameTimeManager before Purchase starts.
            InGameTimeManager.Instance.id = m_objProductData.ID;
            InGameTimeManager.Instance.product = m_objProductData;
            Purchase(OnPurchaseResult);
			Debug.Log("OnClick_Purchase===upgradeproductitem");
        }
        
        public void OnPurchaseResult(BUY_RESULT_TYPE eResultType)
        {
            // The billing popup is closed for every result, success or not.
            PopupManager.Instance.i_objConnectBilling.Close();
            
            if(eResultType == BUY_RESULT_TYPE.SUCCESS)
            {
                // On success the row redraws from the next product, so its name, icon and price
                // come from that product and the gauge comes from the current inventory count.
                ProductData objSuccProductData = ProductDataManager.Instance.GetSuccessional(m_objProductData);

                // After the last level there is no next product; the row keeps the last one.
                if(objSuccProductData != null)
                    SetData(objSuccProductData);
            }

            // The base OnResult_Buy still runs for every result after the row is updated.
            OnResult_Buy(eResultType);
        }
    }
}
