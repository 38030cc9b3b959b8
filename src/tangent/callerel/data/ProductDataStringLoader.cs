/*
 * Parses display-string CSV into rows and hands them to ProductDataManager, which applies them now
 * or holds them until products load.
 */
namespace tangent.callerel.data
{
    public class ProductDataStringLoader : DataLoader
    {
        public override void DataClear()
        {
        }

        public override void SetData(string strCSV)
        {
            var objCSV2Class = new CSV2Class<DisplayStringCSV>();
            objCSV2Class.Load(strCSV);
            ProductDataManager.Instance.ApplyDisplayString(objCSV2Class.All);
        }
    }
}
