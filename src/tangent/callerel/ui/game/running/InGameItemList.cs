/*
 * Manages the running-item bar: a pool of slot objects under i_tfmGrid, plus a list of the
 * InGameItem slots in use, looked up by item id. Reset must run before any add, pause or resume,
 * because it creates the list and deactivates every slot. Adding an id that is already listed
 * restarts that slot's timer instead of taking a new slot. A new slot is the first inactive grid
 * child, moved to the front. Slots report back through the three callbacks, which remove them from
 * the list and pass the end of use to UserTaskManager.
 */
using System.Collections.Generic;

using UnityEngine;

using tangent.gamelib;
using tangent.callerel.item;
using tangent.callerel.data;


namespace tangent.callerel.ui.game.running
{
    public class InGameItemList : MonoBehaviour
    {
        public Transform i_tfmGrid;

        /// <summary>
        /// Created by Reset. Holds only slots taken from the grid, in the order they were added.
        /// </summary>
        List<InGameItem> m_listItem;

        /// <summary>
        /// These static events are unsubscribed in OnDestroy.
        /// </summary>
        private void Awake ()
        {
            GameUIManager.OnPauseRunning += OnPause_Running;
            GameUIManager.OnResumeRunning += OnResume_Running;

            RunningData.Event_OnRunningItemBlock += OnChange_BlockState;
        }

        private void OnDestroy ()
        {
            GameUIManager.OnPauseRunning -= OnPause_Running;
            GameUIManager.OnResumeRunning -= OnResume_Running;

            RunningData.Event_OnRunningItemBlock -= OnChange_BlockState;
        }

        public void OnPause_Running ()
        {
            foreach(InGameItem item in m_listItem)
            {
                item.Pause();
            }
        }

        public void OnResume_Running ()
        {
            foreach(InGameItem item in m_listItem)
            {
                item.Resume();
            }
        }

        public void Reset ()
        {
            i_tfmGrid.DisableAllChild();

            m_listItem = new List<InGameItem>();
        }

        public void AddItem (ITEM_PREDEFINED_ID eID, float fDuration, float fInhibitTime = 0.0f, long lRemainCount = -1)
        {
            AddItem((int)eID, fDuration, fInhibitTime, lRemainCount);
        }

        public void AddItem (int nID, float fDuration, float fInhibitTime = 0.0f, long lRemainCount = -1)
        {
            RunningData.RunningItemState state = GameDataManager.Instance.GetRunningItemState(nID);
            // A slot starts blocked when the running data already marks this id as blocked, so its
            // timer holds until OnChange_BlockState clears the block.
            bool bBlocked = ( state != null && state.IsBlocked == true);

            InGameItem item = FindItem(nID);

            if(item != null)
            {
                // Restart only refills the existing timer. The duration, inhibit time and count
                // passed here are not applied to that slot.
                item.Restart();
            }
            else
            {
                AddNewItem(nID, fDuration, bBlocked, fInhibitTime, lRemainCount);
            }
        }

        public void AddDisableItem (ITEM_PREDEFINED_ID eID, float fDuration, float fInhibitTime = 0.0f, long lRemainCount = -1)
        {
            // Returns without doing anything when a disabled slot or any other slot for this id is
            // already listed.
            if(ExistDisableItem((int)eID) || FindItem((int)eID) != null)
            {
                return;
            }

            GameObject objIcon = i_tfmGrid.FindFirstSelfInactiveChild();

            if(objIcon != null)
            {
                InGameItem item = objIcon.GetComponent<InGameItem>();
                objIcon.SetActive(true);
                objIcon.transform.SetAsFirstSibling();

                // Passes true as the block flag, and DisablePlay only runs the blink, then reports
                // the slot as cancelled.
                item.SetData((int)eID, fDuration, true, fInhibitTime, lRemainCount, OnCancelRunningItem, OnExpireRunningItem, OnFinishInhibitTime);

                m_listItem.Add(item);

                item.DisablePlay();
            }
        }

        private void AddNewItem (int nID, float fDuration, bool bBlocked, float fInhibitTime = 0.0f, long lRemainCount = -1)
        {
            GameObject objIcon = i_tfmGrid.FindFirstSelfInactiveChild();

            if(objIcon != null)
            {
                InGameItem item = objIcon.GetComponent<InGameItem>();
                objIcon.SetActive(true);
                // SetAsFirstSibling moves the newest slot to the front of the grid's layout order.
                objIcon.transform.SetAsFirstSibling();

                item.SetData(nID, fDuration, bBlocked, fInhibitTime, lRemainCount, OnCancelRunningItem, OnExpireRunningItem, OnFinishInhibitTime);
                item.StartPlay();

                m_listItem.Add(item);

                // Only new running slots call OnStartUsingRunningItem. Restarted slots and
                // disabled slots do not.
                UserTaskManager.Instance.OnStartUsingRunningItem(nID);
            }
            else
            {
                // When every grid child is already active there is no free slot, so the item gets
                // no gauge and Debug.Break pauses the editor.
                Debug.LogError("no more slot for in-game item");
                Debug.Break();
            }
        }

        public void CancelItem (ITEM_PREDEFINED_ID eID)
        {
            CancelItem((int)eID);
        }

        public void CancelItem (int nID)
        {
            InGameItem item = FindItem(nID);

            if(item != null)
            {
                item.Cancel();
            }
            else
            {
                Debug.LogError("There's no running item to cancel : " + nID);
                Debug.Break();
            }
        }

        public void PauseItem ( ITEM_PREDEFINED_ID eID )
        {
            PauseItem((int)eID);
        }

        public void PauseItem (int nID)
        {
        
        }

        /// <summary>
        /// Linear search that returns the first slot with this id, or null.
        /// </summary>
        private InGameItem FindItem (int nID)
        {
            foreach(InGameItem item in m_listItem)
            {
                if(item.ID == nID)
                {
                    return item;
                }
            }

            return null;
        }

        private bool ExistDisableItem (int nID)
        {
            return m_listItem.Exists ( (item) => { return (item.IsDisable && item.ID == nID); } );
           
        }

        private void RemoveItem (int nID)
        {
            // When the id is not listed, FindItem returns null and Remove leaves the list
            // unchanged.
            m_listItem.Remove(FindItem(nID));
        }

        public void OnCancelRunningItem (int nID, bool bRemoveImmediate)
        {
            // A slot that still has an inhibit phase stays listed until OnFinishInhibitTime
            // removes it.
            if(bRemoveImmediate)
            {
                RemoveItem(nID);
            }

            // False marks the use as ended without expiring. OnExpireRunningItem passes true
            // instead.
            UserTaskManager.Instance.OnEndUsingRunningItem(nID, false);
        }

        public void OnExpireRunningItem (int nID, bool bRemoveImmediate)
        {
            GameUIManager.Instance.ExpireRunningItem(nID);
            
            if(bRemoveImmediate)
            {
                RemoveItem(nID);
            }

            UserTaskManager.Instance.OnEndUsingRunningItem(nID, true);
        }

        public void OnFinishInhibitTime (int nID)
        {
            GameUIManager.Instance.FinishInhibitItem(nID);
            RemoveItem(nID);
        }

        public void OnChange_BlockState (int nID, bool bBlocked)
        {
            // Block changes for ids with no listed slot are ignored. New slots read the current
            // block state in AddItem.
            InGameItem item = FindItem(nID);

            if(item != null)
            {
                item.SetBlock(bBlocked);
            }
        }
    }

}
