/*
 * A top notification that shows a weekly ranking result: the rank, the reward item's icon and the
 * count. CreateTopNotificationData packs those values together with this popup into a data object.
 * Later, the data object's SetData writes the values into the popup and returns the popup for
 * display.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.resource;

namespace tangent.callerel.ui.popup
{
    public class WeeklyRankingReward : TopNotification
    {
        public Text i_txtRank;
        public Image i_imgIcon;
        public Text i_txtCount;

        public TopNotificationData CreateTopNotificationData( int nRank , int nRewardItemID , int nRewardItemCount )
        {
            return new TopNotificationData_WeeklyRankingReward( this , nRank , nRewardItemID , nRewardItemCount );
        }

        public void SetData( int nRank , int nRewardItemID , int nRewardItemCount )
        {
            i_txtRank.text = nRank.ToString();
            // The icon is looked up in ItemDataManager by numeric item ID.
            i_imgIcon.sprite = ItemDataManager.Instance.GetById( nRewardItemID ).IconSprite;
            i_txtCount.text = nRewardItemCount.ToString();
        }

        private class TopNotificationData_WeeklyRankingReward : TopNotificationData
        {
            private WeeklyRankingReward m_objNotificationPopup;
            private int m_nRank;
            private int m_nRewardItemID;
            private int m_nRewardItemCount;

            public TopNotificationData_WeeklyRankingReward( WeeklyRankingReward objNotificationPopup , int nRank , int nRewardItemID , int nRewardItemCount )
            {
                m_objNotificationPopup = objNotificationPopup;
                m_nRank = nRank;
                m_nRewardItemID = nRewardItemID;
                m_nRewardItemCount = nRewardItemCount;
            }

            /// <summary>
            /// The popup is filled only when this override runs, so several data objects can share
            /// one popup and each applies its own values.
            /// </summary>
            public override TopNotification SetData()
            {
                m_objNotificationPopup.SetData( m_nRank , m_nRewardItemID , m_nRewardItemCount );
                return m_objNotificationPopup;
            }
        }
    }
}
