/*
 * Fills one day cell of the daily-mission reward strip: a localized day label, the reward item's
 * icon and "x" count, colours that set today apart from the other days, and a check mark for
 * cleared days. DailyRewardList calls SetData once for each cell.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.item;
using tangent.callerel.data;
using tangent.callerel.constant;
using tangent.callerel.resource;

namespace tangent.callerel.ui.lobby.mission
{
    public class DailyRewardItem : MonoBehaviour
    {
        private static Color32 COLOR_BACKGROUND_OTHER = new Color32(45, 170, 206, 255);
        private static Color32 COLOR_BACKGROUND_TODAY = new Color32(162, 210, 77, 255);

        private static Color32 COLOR_DAY_OTHER = new Color32(255, 255, 255, 100);
        private static Color32 COLOR_DAY_TODAY = (Color32)Color.white;

        public Image i_imgBackground;
        public Text i_txtDay;
        public Image i_imgPaymentType;
        public Text i_txtCoinCount;
        public GameObject i_objCheckMark;

        public void SetData(int nDay, DailyMissionRewardData objReward, int nCurrentDayCount, bool bSuccess)
        {
            // Day numbers past the configured maximum leave the cell untouched.
            if (nDay > GameConstant.MAX_DAILY_MISSION_DAY_COUNT)
            {
                return;
            }

            bool bToday = (nDay == nCurrentDayCount);

            // 1일차
            string strDay = LocalizationManager.Instance.GetPhrase("UI", "QUEST_DAY").Text;
            this.i_txtDay.text = string.Format(strDay, nDay.ToString());

            // RewardItemID holds an enum member name; a string that names no ITEM_PREDEFINED_ID
            // member makes Enum.Parse throw.
            ITEM_PREDEFINED_ID eItemID = (ITEM_PREDEFINED_ID)Enum.Parse(typeof(ITEM_PREDEFINED_ID), objReward.RewardItemID);
            this.i_imgPaymentType.sprite = ItemDataManager.Instance.GetById(eItemID).IconSprite;
            this.i_txtCoinCount.text = "x" + objReward.RewardItemCount.ToString();
            
            // Only the cell whose day equals the current day count gets the green background and
            // opaque day text; the other cells get blue and white at alpha 100 of 255.
            this.i_imgBackground.color = bToday ? COLOR_BACKGROUND_TODAY : COLOR_BACKGROUND_OTHER;
            this.i_txtDay.color = bToday ? COLOR_DAY_TODAY : COLOR_DAY_OTHER;

            i_objCheckMark.SetActive(bSuccess);
        }
    }
}
