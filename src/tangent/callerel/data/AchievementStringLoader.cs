/*
 * Parses the achievement display string CSV and passes it to AchievementDataManager; clearing
 * passes null, which holds back the build until strings arrive again.
 */
using UnityEngine;

namespace tangent.callerel.data {
	public class AchievementStringLoader : DataLoader {
		public override void SetData(string strCSV) {
			var objCSVData = new CSV2Class<DisplayStringCSV>();
			objCSVData.Load(strCSV);

			AchievementDataManager.Instance.SetAchievemenStringData(objCSVData.All);
		}

		public override void DataClear() {
			AchievementDataManager.Instance.SetAchievemenStringData(null);
		}
	}
}
