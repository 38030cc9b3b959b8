/*
 * Test hooks that grant things directly. GetRide adds a ride to the inventory, and the other
 * methods give in-run pickups through GameUIManager. A weekly-event item is given only when
 * GameDataManager allows one to be generated; otherwise that call does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.callerel.data;
using tangent.callerel.item;

namespace tangent.callerel.ui.game.running
{
    public class TestPlay : MonoBehaviour
    {
        public void GetRide ()
        {
            Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.T_USE_RIDE);
        }

        public void GetItem ()
        {
            int nItem = 7;
            GameUIManager.Instance.ObtainItem(nItem);
        }

        public void Get2X ()
        {
            GameUIManager.Instance.ObtainItem(ITEM_PREDEFINED_ID.II_2X_OBTAIN);
        }

        public void GetCoin ()
        {
            GameUIManager.Instance.ObtainCoin();    
        }

        public void GetLetter ()
        {
            GameUIManager.Instance.ObtainLetter();
        }

        public void GetWeeklyEventItem ()
        {
            if(GameDataManager.Instance.CanGenerateWeeklyEventItem())
            {
                GameUIManager.Instance.ObtainItem(ITEM_PREDEFINED_ID.WEEKLY_EVENT_ITEM);
            }
        }

        public void GetMysteryBox ()
        {
            GameUIManager.Instance.ObtainItem(ITEM_PREDEFINED_ID.T_RANDOM_BOX);
        }
    }

}
