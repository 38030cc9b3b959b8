/*
 * Shows the double-coin purchase button only while the inventory holds none of the COIN_2X_OBTAIN
 * item, and shows the disabled marker otherwise. The state is worked out again each time the
 * object is enabled and each time the inventory reports that item being added. Awake registers the
 * listener and OnDestroy removes it.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.callerel.item;

namespace tangent.callerel.ui.game.result
{
    public class DoubleCoinButton : MonoBehaviour
    {
        public Button i_btnDoubleCoin;
        public GameObject i_objDisable;

        private void Awake ()
        {
            Inventory.Instance.EventManager.AddListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.COIN_2X_OBTAIN, OnPurchaseDoubleCoinItem);
        }

        private void OnDestroy ()
        {
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.COIN_2X_OBTAIN, OnPurchaseDoubleCoinItem);
        }

        private void OnEnable()
        {
            Check();
        }

        private void OnPurchaseDoubleCoinItem(Item objItem, long lCount)
        {
            Check();
        }

        private void Check ()
        {
            // Any positive count counts as sold. A count of zero or less leaves the button shown
            // and usable.
            bool bSold = ( Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.COIN_2X_OBTAIN) > 0);

            i_btnDoubleCoin.interactable = !bSold;
            i_btnDoubleCoin.gameObject.SetActive(!bSold);
            i_objDisable.SetActive(bSold);
        }
    }
}
