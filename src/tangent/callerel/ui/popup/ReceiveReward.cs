/*
 * A top notification that shows a reward item's icon and count. CreateTopNotificationData captures
 * the item id and count in a data object without touching the UI. When that object's SetData is
 * called, it writes them into this popup through SetData and returns the popup to show.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.callerel.data;
using tangent.callerel.item;

namespace tangent.callerel.ui.popup
{
    public class ReceiveReward : TopNotification
    {
        public Image i_imgIcon;
        public Text i_txtCount;

        public TopNotificationData CreateTopNotificationData(ITEM_PREDEFINED_ID eItemID, int nCount)
        {
            return new TopNotificationData_ReceiveReward(this, eItemID, nCount);
        }

        public void SetData(ITEM_PREDEFINED_ID eItemID, int nCount)
        {
            // The icon comes from ItemDataManager; the count is shown as a plain number, for
            // example 250 as "250".
            i_imgIcon.sprite = ItemDataManager.Instance.GetById(eItemID).IconSprite;
            i_txtCount.text = nCount.ToString();
        }

        private class TopNotificationData_ReceiveReward : TopNotificationData
        {
            ReceiveReward m_objNotificationPopup;

            ITEM_PREDEFINED_ID m_eItemID;
            int m_nCount;

            public TopNotificationData_ReceiveReward(ReceiveReward objNotificationPopup, ITEM_PREDEFINED_ID eItemID, int nCount)
            {
                m_objNotificationPopup = objNotificationPopup;
                m_eItemID = eItemID;
                m_nCount = nCount;
            }

            public override TopNotification SetData()
            {
                m_objNotificationPopup.SetData(m_eItemID, m_nCount);

                return m_objNotificationPopup;
            }
        }
    }
}
