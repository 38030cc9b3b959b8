/*
 * One daily mission row: its ID and the word whose letters the player collects.
 */
namespace tangent.callerel.data {
    public class DailyMissionData : CSV2ClassBase {
        public int ID { get; private set; }

        public string Text { get; private set; }
    }
}
