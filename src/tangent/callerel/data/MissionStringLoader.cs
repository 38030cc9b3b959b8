using UnityEngine;

namespace tangent.callerel.data
{
    /// <summary> This is a class of loader of mission related string data by csv file.</summary>
    public class MissionStringLoader : DataLoader
    {
        /// <summary> A method to clear mission related string data.</summary>
        public override void DataClear()
        {
            MissionDataManager.Instance.SetMissionStringData(null);
        }

        /// <summary> A method to set data.</summary>
        public override void SetData(string strCSV)
        {
            CSV2Class<DisplayStringCSV> objCSV = new CSV2Class<DisplayStringCSV>();
            objCSV.Load(strCSV);

            MissionDataManager.Instance.SetMissionStringData(objCSV.All);
        }
    }
}
