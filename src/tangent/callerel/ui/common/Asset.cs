/*
 * Shows the player's coin and PEANUT counts in two text fields and keeps them current through
 * inventory ADD and CONSUME listeners for those two items. The listeners are registered for the
 * whole lifetime of the object, so counts are refreshed even while it is disabled. OnEnable
 * re-reads both totals and sets the plus button from i_bPlusButton.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.callerel;
using tangent.callerel.resource;
using tangent.callerel.sound;
using tangent.callerel.ui.lobby;
using tangent.callerel.data;
using tangent.gamelib.util;
using tangent.callerel.ui.game;
using tangent.callerel.item;

namespace tangent.callerel.ui.common
{
	public class Asset : MonoBehaviour
	{
		public Text							i_txtKey;
		public Text							i_txtCoin;
		public Button 						i_btnPlus;
		public GameObject 					i_objPlusIcon;
		/// <summary>
		/// Read only in OnEnable: when false the plus button is made non-interactable and its icon
		/// hidden, and a change made while enabled shows only after the next enable.
		/// </summary>
		public bool 						i_bPlusButton 					= true;
		
		private void Awake()
		{
			// The listeners are added in Awake and removed in OnDestroy, so they live as long as
			// this object.
			Inventory.Instance.EventManager.AddListener( InventoryEventType.ADD, ITEM_PREDEFINED_ID.COIN, OnChangeCoinAmount );
			Inventory.Instance.EventManager.AddListener( InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.COIN, OnChangeCoinAmount );
			Inventory.Instance.EventManager.AddListener( InventoryEventType.ADD, ITEM_PREDEFINED_ID.PEANUT, OnChangeKeyAmount );
			Inventory.Instance.EventManager.AddListener( InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.PEANUT, OnChangeKeyAmount );
		}

		/// <summary>
		/// Removes the same four event, item and handler pairs that Awake added, with matching
		/// arguments so each registration is undone.
		/// </summary>
		void OnDestroy()
		{
			Inventory.Instance.EventManager.RemoveListener( InventoryEventType.ADD, ITEM_PREDEFINED_ID.COIN, OnChangeCoinAmount );
			Inventory.Instance.EventManager.RemoveListener( InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.COIN, OnChangeCoinAmount );
			Inventory.Instance.EventManager.RemoveListener( InventoryEventType.ADD, ITEM_PREDEFINED_ID.PEANUT, OnChangeKeyAmount );
			Inventory.Instance.EventManager.RemoveListener( InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.PEANUT, OnChangeKeyAmount );
		}

		void OnEnable()
		{
			UpdateUI_Key();
			UpdateUI_Coin();

			this.i_btnPlus.interactable		= this.i_bPlusButton;
			this.i_objPlusIcon.SetActive( this.i_bPlusButton );
		}
		
		/// <summary>
		/// The item and delta are ignored; the text is re-read from the inventory total, so it
		/// shows the count after the change whatever the delta's sign.
		/// </summary>
		public void OnChangeCoinAmount( Item objItem, long lCountDelta )
		{
			UpdateUI_Coin();
		}
		
		public void OnChangeKeyAmount( Item objItem, long lCountDelta )
		{
			UpdateUI_Key();
		}


		/// <summary>
		/// The key text is filled from the PEANUT count with no digit grouping, e.g. 1500 shows as
		/// "1500".
		/// </summary>
		void UpdateUI_Key()
		{
			long lKeyAmount = Inventory.Instance.GetItemCount( ITEM_PREDEFINED_ID.PEANUT );
			i_txtKey.text			= lKeyAmount.ToString();
		}
		
		void UpdateUI_Coin()
		{
			long lCoinAmount = Inventory.Instance.GetItemCount( ITEM_PREDEFINED_ID.COIN );
			i_txtCoin.text			= lCoinAmount.ToString();
		}


		public void OnClick_Plus()
		{
		}
	}
}
