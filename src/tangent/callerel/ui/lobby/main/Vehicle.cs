/*
 * Shows the count of the T_USE_RIDE item as "x" plus the count, e.g. "x3", refreshing whenever the
 * inventory reports that item added or consumed.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.callerel.data;
using tangent.callerel.item;

namespace tangent.callerel.ui.lobby.main {
    public class Vehicle : MonoBehaviour {
        public Text i_txtVehicleAmount;

        private void Awake() {
            Inventory.Instance.EventManager.AddListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.T_USE_RIDE, OnChangeVehicleAmount);
            Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_USE_RIDE, OnChangeVehicleAmount);
        }

        /// <summary>
        /// Removes the same two listeners added in Awake so the inventory does not call into a
        /// destroyed component.
        /// </summary>
        private void OnDestroy() {
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.T_USE_RIDE, OnChangeVehicleAmount);
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_USE_RIDE, OnChangeVehicleAmount);
        }

        private void Start() {
            UpdateUI_VehicleAmount();
        }

        /// <summary>
        /// Both event types share this handler; the item and delta are ignored and the count is
        /// read again from the inventory.
        /// </summary>
        public void OnChangeVehicleAmount(Item objItem, long lCountDelta) {
            UpdateUI_VehicleAmount();
        }

        private void UpdateUI_VehicleAmount() {
            long itemCount = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.T_USE_RIDE);
            i_txtVehicleAmount.text = string.Format("x{0}", itemCount);
        }
    }
}
