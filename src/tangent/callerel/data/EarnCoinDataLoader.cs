/*
 * Parses earn-coin CSV into rows and passes them to EarnCoinManager, which filters them; clearing
 * passes null.
 */
namespace tangent.callerel.data {
    public class EarnCoinDataLoader : DataLoader {
        public override void DataClear() {
            EarnCoinManager.Instance.SetData(null);
        }

        public override void SetData(string strCSV) {
            CSV2Class<EarnCoinData> clsEarnCSV = new CSV2Class<EarnCoinData>();
            clsEarnCSV.Load(strCSV);

            EarnCoinManager.Instance.SetData(clsEarnCSV.All);
        }
    }
}
