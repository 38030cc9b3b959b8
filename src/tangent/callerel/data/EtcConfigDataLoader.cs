/*
 * Parses configuration CSV into key/value rows and passes them to EtcConfigManager; clearing
 * passes null instead of an empty list.
 */
namespace tangent.callerel.data {
    public class EtcConfigDataLoader : DataLoader {

        public override void DataClear() {
            EtcConfigManager.Instance.SetData(null);
        }

        public override void SetData(string strCSV) {
            CSV2Class<EtcConfigData> clsConfigCSV = new CSV2Class<EtcConfigData>();
            clsConfigCSV.Load(strCSV);

            EtcConfigManager.Instance.SetData(clsConfigCSV.All);
        }
    }
}
