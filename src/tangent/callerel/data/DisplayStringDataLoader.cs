/*
 * Binds one string data set ID to a category. SetData forwards the CSV to DisplayStringManager
 * under that category, and DataClear does nothing, so loaded phrases stay registered.
 */
namespace tangent.callerel.data {
    public class DisplayStringDataLoader : DataLoader {
        public readonly DataGID.StringDataGID DataGid;
        public readonly DISPLAYSTRING_CATEGORY_TYPE CategoryType;

        public DisplayStringDataLoader(DataGID.StringDataGID _dataGid, DISPLAYSTRING_CATEGORY_TYPE _categoryType) {
            DataGid = _dataGid;
            CategoryType = _categoryType;
        }

        public override void DataClear() {

        }
        public override void SetData(string _strCSV) {
            DisplayStringManager.Instance.SetDataFromCSVString(CategoryType, _strCSV);
        }
    }
}
