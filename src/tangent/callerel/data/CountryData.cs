/*
 * Holds one country row: a numeric ID, a display name and the code that code lookups compare
 * against.
 */
namespace tangent.callerel.data {
    public class CountryData : CSV2ClassBase {
        public CountryData() {

        }

        public int ID { get; private set; }

        public string Name { get; private set; }

        public string Code { get; private set; }
    }
}
