/*
 * Reward for one day of the daily mission: the item named by RewardItemID, with RewardItemCount as
 * the amount.
 */
namespace tangent.callerel.data {
    public class DailyMissionRewardData : CSV2ClassBase {
        public int ID { get; private set; }

        public string RewardItemID { get; private set; }

        public int RewardItemCount { get; private set; }
    }
}
