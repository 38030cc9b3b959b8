/*
 * Parses a display-string CSV and passes all rows to ItemDataManager.ApplyDisplayString. It keeps
 * no state of its own, so DataClear has nothing to clear.
 */
using UnityEngine;


namespace tangent.callerel.data
{
    public class ItemStringLoader : DataLoader
    {
        public override void DataClear()
        {
        }

        public override void SetData(string strCSV)
        {
            CSV2Class<DisplayStringCSV> objCSV = new CSV2Class<DisplayStringCSV>();
            objCSV.Load(strCSV);
            ItemDataManager.Instance.ApplyDisplayString(objCSV.All);
        }
    }
}
