/*
 * A top notification for a completed sub-achievement that shows the achievement's display name and
 * the sub-achievement icon. The name and icon are read from the Achievement when the data object
 * is created, not when it is shown. The nested object's SetData writes them into this shared
 * notification and returns it.
 */
using tangent.gamelib.localization;
using tangent.callerel.data;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.popup
{
    public class CompleteSubAchievement : TopNotification
    {
        public Text i_txtName;
        public Image i_imgIcon;


        public TopNotificationData CreateTopNotificationData(Achievement objAchievement, int nSubIndex)
        {
            var strName = objAchievement.DisplayString;

            // nSubIndex is passed to the Achievement unchanged; its range is not checked here.
            var sprIcon = objAchievement.GetSubAchievementIconSprite(nSubIndex);
            return new TopNotificationData_CompleteSubAchievement(this, strName, sprIcon);
        }

        public void SetData(string strName, Sprite sprIcon)
        {
            i_txtName.text = strName;
            i_imgIcon.sprite = sprIcon;
        }

        private class TopNotificationData_CompleteSubAchievement : TopNotificationData
        {
            private CompleteSubAchievement m_objNotificationPopup;

            private string m_strName;
            private Sprite m_sprIcon;

            public TopNotificationData_CompleteSubAchievement(CompleteSubAchievement objNotificationPopup, string strName, Sprite sprIcon)
            {
                m_objNotificationPopup = objNotificationPopup;
                m_strName = strName;
                m_sprIcon = sprIcon;
            }

            public override TopNotification SetData()
            {
                m_objNotificationPopup.SetData(m_strName, m_sprIcon);
                return m_objNotificationPopup;
            }
        }

    }
}
