namespace tangent.callerel.data {

    /// <summary> This is a class of mission set data.</summary>
    public class MissionSetData : CSV2ClassBase {
        /// <summary> A getter and setter of a set index of the mission set data.</summary>
        public int SetIndex { get; private set; }
        /// <summary> A getter and setter of a reward item id of the mission set data.</summary>
        public string RewardItemID { get; private set; }
        /// <summary> A getter and setter of a reward item count of the mission set data.</summary>
        public int RewardItemCount { get; private set; }
        /// <summary> A getter and setter of a reward key count of the mission set data.</summary> 
        public int RewardKeyCount { get; private set; }
        /// <summary> A getter and setter of a round base of the mission set data.</summary>
        public int RoundBase { get; private set; }
    }
}
