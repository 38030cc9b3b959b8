/*
 * A top notification for a finished daily mission that shows the reward item's icon and count.
 * CreateTopNotificationData captures the reward data in a small object. That object's SetData
 * fills this notification and returns it, so the filling happens only when it is called. Every
 * such object points at the same notification instance, and each fill overwrites the previous
 * content.
 */
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.item;
using UnityEngine.UI;

namespace tangent.callerel.ui.popup
{
    public class CompleteDailyMission : TopNotification
    {
        public Image i_imgIcon;
        public Text i_txtCount;


        public TopNotificationData CreateTopNotificationData(DailyMissionRewardData objRewardData)
        {
            return new TopNotificationData_CompleteDailyMission(this, objRewardData);
        }

        public void SetData(DailyMissionRewardData objRewardData)
        {
            // RewardItemID is parsed as an ITEM_PREDEFINED_ID member name or number. Enum.Parse
            // throws ArgumentException when it matches neither.
            ITEM_PREDEFINED_ID nRewardItemid = (ITEM_PREDEFINED_ID)System.Enum.Parse(typeof(ITEM_PREDEFINED_ID), objRewardData.RewardItemID);
            i_imgIcon.sprite = data.ItemDataManager.Instance.GetById(nRewardItemid).IconSprite;
            i_txtCount.text = objRewardData.RewardItemCount.ToString();
        }

        private class TopNotificationData_CompleteDailyMission : TopNotificationData
        {
            private CompleteDailyMission m_objNotificationPopup;

            private DailyMissionRewardData m_objRewardData;

            public TopNotificationData_CompleteDailyMission(CompleteDailyMission objNotificationPopup, DailyMissionRewardData objRewardData)
            {
                m_objNotificationPopup = objNotificationPopup;
                m_objRewardData = objRewardData;
            }
            
            public override TopNotification SetData()
            {
                m_objNotificationPopup.SetData(m_objRewardData);
                return m_objNotificationPopup;
            }
        }

    }


}
