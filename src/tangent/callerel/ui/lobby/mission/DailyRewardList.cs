/*
 * Redraws each child DailyRewardItem from DailyMissionDataManager when this object is enabled and
 * whenever the manager raises its static change event. The event is subscribed in Awake and
 * removed in OnDestroy, and children flagged to ignore layout are skipped.
 */
using System.Collections.Generic;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.item;
using tangent.callerel.ui;
using UnityEngine;
using UnityEngine.UI;
using tangent.callerel.data;
using tangent.callerel.ui.popup;

namespace tangent.callerel.ui.lobby.mission
{
    public class DailyRewardList : MonoBehaviour
    {
        void Awake()
        {
            DailyMissionDataManager.OnChangeDailyMission += OnChangeDailyMission;
        }

        void OnDestroy()
        {
            DailyMissionDataManager.OnChangeDailyMission -= OnChangeDailyMission;
        }

        void OnEnable()
        {
            SetData();
        }

        public void OnChangeDailyMission()
        {
            SetData();
        }
        
        void SetData()
        {
            // reward day
            int nItemCount = this.transform.childCount;

            // reward data list
            List<DailyMissionRewardData> listRewardList = DailyMissionDataManager.Instance.DailyRewardArray;
            
            // today
            int nCurrentDayCount = DailyMissionDataManager.Instance.DayCount; // max 5

            // Today counts as done only if its mission succeeded: with DayCount 3 and
            // CurrentMissionSuccess false, days 1 and 2 get a check mark; if it is true, days 1 to
            // 3 do.
            int nLastSuccessDay = DailyMissionDataManager.Instance.CurrentMissionSuccess ? nCurrentDayCount : nCurrentDayCount - 1;

            for(int i=0; i<nItemCount; ++i)
            {
                // The child index is also the reward index and the day number minus one, so a
                // skipped child still uses up its slot, and the reward list needs an entry for
                // every index that is drawn.
                LayoutElement objMark = this.transform.GetChild(i).GetComponent<LayoutElement>();

                if(objMark != null && objMark.ignoreLayout)
                {
                }
                else
                {
                    this.transform.GetChild(i).GetComponent<DailyRewardItem>().SetData(
                    i + 1,
                    listRewardList[i],
                    nCurrentDayCount,
                    i + 1 <= nLastSuccessDay);
                }
            }
        }
    }
}
