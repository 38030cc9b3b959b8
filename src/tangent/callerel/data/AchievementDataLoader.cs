/*
 * Parses the achievement table CSV and passes its rows to AchievementDataManager; clearing passes
 * null, which holds the build back until rows arrive again.
 */
using UnityEngine;

namespace tangent.callerel.data {
	public class AchievementDataLoader : DataLoader {
		public override void SetData(string strCSV) {
			var objCSVData = new CSV2Class<AchievementData>();
			objCSVData.Load(strCSV);

			AchievementDataManager.Instance.SetAchievementData( objCSVData.All );
		}

		public override void DataClear() {
			AchievementDataManager.Instance.SetAchievementData( null );
		}
	}
}
