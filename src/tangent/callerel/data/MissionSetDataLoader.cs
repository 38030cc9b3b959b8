using UnityEngine;


namespace tangent.callerel.data
{
    /// <summary> This is a class of loader of mission set data by csv file.</summary>
    public class MissionSetDataLoader : DataLoader
    {
        /// <summary> A method to clear mission set data.</summary>
        public override void DataClear()
        {
            // Called before a reload on restart so old set rows are dropped.
            MissionDataManager.Instance.SetMissionSetData(null);
        }
        /// <summary> A method to set data.</summary>
        public override void SetData(string strCSV)
        {
            CSV2Class<MissionSetData> objCSV = new CSV2Class<MissionSetData>();
            objCSV.Load(strCSV);

            // Replaces the manager's set rows with everything parsed from this table.
            MissionDataManager.Instance.SetMissionSetData(objCSV.All);
        }
    }
}
