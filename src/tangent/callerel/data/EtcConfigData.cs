/*
 * One configuration entry read from CSV as a string key and its string value.
 */
namespace tangent.callerel.data {
    public class EtcConfigData : CSV2ClassBase {
        public string Key { get; private set; }

        public string Value { get; private set; }
    }
}
