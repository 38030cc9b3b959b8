/*
 * Top notification that shows one text message. CreateTopNotificationData packs the message and
 * this view into a data object; when that object's SetData runs, it writes the text into
 * i_txtMessage and returns this view for display.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib;

namespace tangent.callerel.ui.popup
{
    public class MessageBox : TopNotification
    {
        public Text i_txtMessage;

        /// <summary>
        /// Creating the data leaves the label unchanged; the text appears only when SetData runs on
        /// the returned object.
        /// </summary>
        public TopNotificationData CreateTopNotificationData(string strMessage)
        {
            return 
                new TopNotificationData_MessageBox(this, strMessage);
        }

        public void SetData(string strMessage)
        {
            i_txtMessage.text = strMessage;
        }

        private class TopNotificationData_MessageBox : TopNotificationData
        {
            private MessageBox m_objNotificationPopup;
            private string m_strMessage;

            public TopNotificationData_MessageBox(MessageBox objNotificationPopup, string strMessage)
            {
                m_objNotificationPopup = objNotificationPopup;
                m_strMessage = strMessage;
            }

            public override TopNotification SetData()
            {
                m_objNotificationPopup.SetData(m_strMessage);
                return m_objNotificationPopup;
            }
        }
    }
}
