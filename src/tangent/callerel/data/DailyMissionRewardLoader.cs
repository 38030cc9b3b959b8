/*
 * Parses daily-mission reward CSV and hands the rows to DailyMissionDataManager in file order.
 * That order becomes day order, because the current reward is read at index DayCount - 1. Clearing
 * hands over null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace tangent.callerel.data {
    public class DailyMissionRewardLoader : DataLoader {
        private int MAX_COUNT_SUBMISSION_DAILY;

        public override void DataClear() {
            DailyMissionDataManager.Instance.SetRewardData(null);
        }

        public override void SetData(string strCSV) {
            MAX_COUNT_SUBMISSION_DAILY = 5;

            Debug.Log("Daily Challenge Reward Data Loaded : " + strCSV);

            CSV2Class<DailyMissionRewardData> clsRewardCSV = new CSV2Class<DailyMissionRewardData>();
            clsRewardCSV.Load(strCSV);
            List<DailyMissionRewardData> aReward = clsRewardCSV.All;

            DailyMissionDataManager.Instance.SetRewardData(aReward);
        }
    }
}
