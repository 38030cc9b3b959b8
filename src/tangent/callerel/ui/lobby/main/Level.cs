/*
 * Shows the player's level as the count of the score-multiplier item in the inventory, drawn after
 * a white "Lv." prefix. It draws once in Start and again whenever the inventory reports an ADD for
 * that item. The listener is registered in Awake and removed in OnDestroy so that a destroyed
 * label is no longer called back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Timers;

using tangent.gamelib;
using tangent.gamelib.localization;

using tangent.callerel.item;
using tangent.callerel.data;
using tangent.callerel.resource;
using tangent.callerel.ui.lobby;
using tangent.callerel.ui.lobby.mission;
using tangent.callerel.ui.popup;

using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.main
{
    public class Level : MonoBehaviour
    {
        public Text i_txtLevel;

        void Awake()
        {
            Inventory.Instance.EventManager.AddListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE, OnChangeScoreMultiplier);
        }

        void OnDestroy()
        {
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE, OnChangeScoreMultiplier);
        }

        void Start()
        {
            UpdateUI_Level();
        }

        public void OnChangeScoreMultiplier(Item objItem, long lCountDelta)
        {
            UpdateUI_Level();
        }

        void UpdateUI_Level()
        {
            // The level is the raw item count, so holding 7 multiplier items reads as Lv.7.
            long lLevel = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE);


            string strLevel = string.Format("<color=white>Lv.</color>{0}", lLevel);
            this.i_txtLevel.text = strLevel;
        }
    }
}
