/*
 * Parses the mission CSV into MissionData rows and passes them all to MissionDataManager;
 * DataClear passes null, which LoadData calls on restart before SetData.
 */
using UnityEngine;

namespace tangent.callerel.data {
    /// <summary>
    /// 각각 조건을 처리.
    /// </summary>
    public class MissionDataLoader : DataLoader {
        public override void DataClear() {
            MissionDataManager.Instance.SetMissionData(null);
        }
        public override void SetData(string strCSV) {
            CSV2Class<MissionData> objCSV = new CSV2Class<MissionData>();
            objCSV.Load(strCSV);

            MissionDataManager.Instance.SetMissionData(objCSV.All);
        }
    }
}
