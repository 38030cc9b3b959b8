/*
 * A top notification that shows the text of a completed sub-mission. CreateTopNotificationData
 * wraps the string in a nested data object. Calling that object's SetData writes the text into
 * this notification and returns it, and every such object targets this same instance.
 */
using tangent.gamelib.localization;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.popup
{
    public class CompleteSubMission : TopNotification
    {
        public Text i_txtSubMission;

        public TopNotificationData CreateTopNotificationData(string strSubMission)
        {
            return new TopNotificationData_CompleteSubMission(this, strSubMission);
        }

        public void SetData(string strSubMission)
        {
            // Overwrites whatever text an earlier data object set.
            i_txtSubMission.text = strSubMission;
        }

        private class TopNotificationData_CompleteSubMission : TopNotificationData
        {
            private CompleteSubMission m_objNotificationPopup;

            private string m_strSubMission;

            public TopNotificationData_CompleteSubMission(CompleteSubMission objNotificationPopup, string strSubMission)
            {
                m_objNotificationPopup = objNotificationPopup;
                m_strSubMission = strSubMission;
            }
            
            public override TopNotification SetData()
            {
                m_objNotificationPopup.SetData(m_strSubMission);
                return m_objNotificationPopup;
            }
        }

    }
}
