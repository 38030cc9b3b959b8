/*
 * Parses country CSV into CountryData rows and stores the list in CountryDataManager; clearing
 * stores null instead of emptying the list.
 */
namespace tangent.callerel.data {
    public class CountryDataLoader : DataLoader {
        public override void DataClear() {
            CountryDataManager.Instance.SetCountryDataArray(null);
        }

        public override void SetData(string strCSV) {
            CSV2Class<CountryData> clsCountryCSV = new CSV2Class<CountryData>();
            clsCountryCSV.Load(strCSV);

            CountryDataManager.Instance.SetCountryDataArray(clsCountryCSV.All);
        }
    }
}
