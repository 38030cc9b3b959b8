/*
 * One earn-coin offer: Available 1 lists it, ID marks it as claimed, and RewardItemID names the
 * ITEM_PREDEFINED_ID member granted in RewardItemCount units.
 */
namespace tangent.callerel.data {
    public class EarnCoinData : CSV2ClassBase {
        public int Available { get; private set; }

        public string ID { get; private set; }

        public string ItemIconID { get; private set; }

        public string Title { get; private set; }

        public string Description { get; private set; }

        public string RewardItemID { get; private set; }

        public int RewardItemCount { get; private set; }

        public string URI { get; private set; }
    }
}
