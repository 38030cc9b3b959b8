namespace tangent.callerel.data {

    /// <summary> This is a class of mission data at the tomline all.</summary>
    public class MissionData : CSV2ClassBase {
        /// <summary> A getter and setter of a set index of the mission data.</summary>
        public int SetIndex { get; private set; }
        /// <summary> A getter and setter of a index of the mission data.</summary>
        public int Index { get; private set; }
        /// <summary> A getter and setter of a event type of the mission data.</summary>
        public string EventType { get; private set; }
        /// <summary> A getter and setter of a target item list of the mission data.</summary>
        public string TargetItemIDList { get; private set; }
        /// <summary> A getter and setter of a reset event type of the mission data.</summary>
        public string ResetEventType { get; private set; }
        /// <summary> A getter and setter of a complete count of the mission data.</summary>
        public long CompleteCount { get; private set; }
        /// <summary> A getter and setter of a skip price of the mission data.</summary>
        public int SkipPrice { get; private set; }
        /// <summary> A getter and setter of a skip type of the mission data.</summary>
        public string SkipType { get; private set; }
    }
}
