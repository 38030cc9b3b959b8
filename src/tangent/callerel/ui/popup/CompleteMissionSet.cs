/*
 * A top notification for a completed mission set that shows a multiplier and a key count.
 * CreateTopNotificationData stores both values in a nested data object. That object's SetData
 * writes them into this shared notification and returns it.
 */
using tangent.gamelib.localization;
using UnityEngine.UI;

namespace tangent.callerel.ui.popup
{
    public class CompleteMissionSet : TopNotification
    {
        public Text i_txtMultiplier;
        public Text i_txtKey;


        public TopNotificationData CreateTopNotificationData(long lMultiplier, long lKey)
        {
            return new TopNotificationData_CompleteMissionSet(this, lMultiplier, lKey);
        }

        public void SetData(long lMultiplier, long lKey)
        {
            // Both values get an x prefix with no space, so a multiplier of 3 shows as x3.
            i_txtMultiplier.text = string.Format("x{0}", lMultiplier.ToString());
            i_txtKey.text = string.Format("x{0}", lKey.ToString());
        }

        private class TopNotificationData_CompleteMissionSet : TopNotificationData
        {
            private CompleteMissionSet m_objNotificationPopup;

            /// <summary>
            /// Copied at creation, so later changes by the caller do not affect what is shown.
            /// </summary>
            private long m_lMultiplier;
            private long m_lKey;

            public TopNotificationData_CompleteMissionSet(CompleteMissionSet objNotificationPopup, long lMultiplier, long lKey)
            {
                m_objNotificationPopup = objNotificationPopup;
                m_lMultiplier = lMultiplier;
                m_lKey = lKey;
            }

            public override TopNotification SetData()
            {
                m_objNotificationPopup.SetData(m_lMultiplier, m_lKey);
                return m_objNotificationPopup;
            }
        }

    }
}
