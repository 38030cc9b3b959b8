/*
 * Converts all achievement progress to and from a single string kept under one PlayerPrefs key.
 * The value is a version number followed by one segment per achievement. Each segment starts with
 * ';' and holds the index, the rewards-paid count and each tier's progress, with -1 for a complete
 * tier. Load runs once after the achievements are built. Save only joins each achievement's cached
 * SaveStr.
 */
using UnityEngine;
using tangent.gamelib.util;
using System.Text;
using tangent.gamelib.usertask;

namespace tangent.callerel.data {
	public class AchievementSerializer {
		public const int PROGRESS_COUNT_VALUE_FOR_COMPLETE = -1;	// 진행도 저장을 위한 형식 지정. -1은 완료됨을 의미

		const string SAVE_TEMPLATE = "{0};{1}";
		const int CURRENT_VERSION = 1;

		static char[] LINE_DELIMITER_CHAR_LIST = new char[] { ';' };

		private PlayerPrefsString m_ppsSaveData = PlayerPrefsString.Create("AchievementProgress", string.Empty);

		/// <summary>
		/// For example, achievement 4 with 1 reward paid and tiers complete, 37 and 0 gives
		/// ";4,1,-1,37,0". Three tiers take a single Format call; any other count builds the same
		/// shape with StringBuilder.
		/// </summary>
		public static string CreateAchievementSaveStr(Achievement _achievement) {
			var subAchievementList = _achievement.SubAchievementList;
			if (subAchievementList.Length == 3) {
				return string.Format(";{0},{1},{2},{3},{4}",
									 _achievement.Index,
									 _achievement.SubAchievementRewardProvidedCount,
									 (subAchievementList[0].IsComplete ? PROGRESS_COUNT_VALUE_FOR_COMPLETE : subAchievementList[0].ProgressCount),
									 (subAchievementList[1].IsComplete ? PROGRESS_COUNT_VALUE_FOR_COMPLETE : subAchievementList[1].ProgressCount),
									 (subAchievementList[2].IsComplete ? PROGRESS_COUNT_VALUE_FOR_COMPLETE : subAchievementList[2].ProgressCount));
			}

			StringBuilder sb = new StringBuilder();
			sb.Append(";" + _achievement.Index.ToString());
			sb.Append("," + _achievement.SubAchievementRewardProvidedCount.ToString());
			for (int i = 0; i < _achievement.SubAchievementCount; ++i) {
				if (subAchievementList[i].IsComplete) {
					sb.Append("," + PROGRESS_COUNT_VALUE_FOR_COMPLETE );
				}
				else {
					sb.Append("," + subAchievementList[i].ProgressCount.ToString());
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// With two achievements the stored value might read "1;4,1,-1,37,0;5,0,0", the version
		/// followed by each cached segment in array order.
		/// </summary>
		internal void Save(Achievement[] _achievementList) {
			var sb = new StringBuilder();
			sb.Append(CURRENT_VERSION.ToString());
			foreach(var achievement in _achievementList) {
				sb.Append(achievement.SaveStr);
			}
			m_ppsSaveData.SetValue(sb.ToString());
		}

		internal void Load(Achievement[] _achievementList)
		{
			if (m_ppsSaveData.Value != null && m_ppsSaveData.Value.Length > 0) {
				// Splitting on ';' with empty entries removed leaves the version first, then one
				// segment per saved achievement.
				string[] arrStrLineList = m_ppsSaveData.Value.Split(LINE_DELIMITER_CHAR_LIST, System.StringSplitOptions.RemoveEmptyEntries);
				int verNumber = System.Convert.ToInt32(arrStrLineList[0]);
				// Unknown versions apply no saved state.
				switch (verNumber) {
					case 1:
						Load_Version_1(_achievementList, arrStrLineList);
						break;
				}
			}
			// Achievements with no saved line (no save yet, or added to the table since) start
			// with every tier activated and zero progress.
			foreach (var achievement in _achievementList) {
				// A null SaveStr means no saved segment was applied to this achievement.
				if (achievement.SaveStr == null) {
					for (int i = 0; i < achievement.SubAchievementList.Length; ++i) {
						achievement.SubAchievementList[i].UpdateState(0, UserTask.STATE_TYPE.ACTIVATED);
					}
					achievement.ApplySavedData(0, null);
				}
			}
		
		}
		
		private void Load_Version_1(Achievement[] _achievementList, string[] _arrStrLineList) {
			// Starts at 1 to skip the version. Each segment must hold an in-range index followed
			// by at least 2 plus the tier count values.
			for (int i = 1; i < _arrStrLineList.Length; ++i) {
				int[] loadedData = StringUtil.ConvertStrListToIntArray(_arrStrLineList[i]);
				int index = loadedData[0];
				
				Achievement achievement = _achievementList[index];
				for (int j = 0; j < achievement.SubAchievementList.Length; j++) {
					long progressCount = loadedData[2 + j];
					UserTask.STATE_TYPE state = UserTask.STATE_TYPE.ACTIVATED;
					// A stored -1 restores progress as the full target and marks the tier
					// COMPLETE.
					if (progressCount == PROGRESS_COUNT_VALUE_FOR_COMPLETE) {
						progressCount = achievement.SubAchievementList[j].CompleteCount;
						state = UserTask.STATE_TYPE.COMPLETE;
					}
					achievement.SubAchievementList[j].UpdateState(progressCount, state);
				}

				// The leading ';' removed by the split is put back, so the cached segment matches
				// what CreateAchievementSaveStr produces.
				achievement.ApplySavedData(loadedData[1], ";" + _arrStrLineList[i]);
			}
		}
	}
}
