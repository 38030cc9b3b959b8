/*
 * A top notification for a completed weekly event that shows the WEEKLY_EVENT_ITEM icon. The icon
 * is looked up in the item data when the data object is created. The nested object's SetData later
 * puts it on this notification and returns it.
 */
using tangent.gamelib.localization;
using tangent.callerel.item;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.popup
{
    public class CompleteWeeklyEvent : TopNotification
    {
        public Image i_imgIcon;

        public TopNotificationData CreateTopNotificationData()
        {
            // The icon is resolved at creation time, so the item data must be loaded before this
            // is called.
            var sprIcon = data.ItemDataManager.Instance.GetById(ITEM_PREDEFINED_ID.WEEKLY_EVENT_ITEM).IconSprite;
            return new TopNotificationData_CompleteWeeklyEvent(this, sprIcon);
        }

        public void SetData(Sprite sprIcon)
        {
            i_imgIcon.sprite = sprIcon;
        }

        private class TopNotificationData_CompleteWeeklyEvent : TopNotificationData
        {
            private CompleteWeeklyEvent m_objNotificationPopup;
            private Sprite m_sprIcon;

            public TopNotificationData_CompleteWeeklyEvent(CompleteWeeklyEvent objNotificationPopup, Sprite sprIcon)
            {
                m_objNotificationPopup = objNotificationPopup;
                m_sprIcon = sprIcon;
            }

            public override TopNotification SetData()
            {
                m_objNotificationPopup.SetData(m_sprIcon);
                return m_objNotificationPopup;
            }
        }

    }
}
