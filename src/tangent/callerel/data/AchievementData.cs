/*
 * Holds one row of the achievement table as read by CSV2Class. List-valued columns stay as
 * semicolon-separated text and are converted to arrays when asked for.
 */
using UnityEngine;

namespace tangent.callerel.data {
	public class AchievementData : CSV2ClassBase {
		static char[] DELIMITER_CHAR_LIST = new char[] { ';' };
	
		public int Index { get; private set; }	// 업적 관리 Index, EventType과는 무관함.

		public string EventType { get; private set; }
		public string TargetItemIDList { get; private set; }
		public string ResetEventType { get; private set; }
		public string CompleteCountList { get; private set; }
	
		public string RewardItemID { get; private set; }
		public string RewardItemCountList { get; private set; }

		/// <summary>
		/// The number of entries sets how many tiers AchievementDataManager builds for this
		/// achievement.
		/// </summary>
		public long[] GetCompleteCountList() { return ConvertToLongList(this.CompleteCountList); }
		public int GetRewardItemID() { return ItemDataCSV.ConvertItemId(this.RewardItemID); }
		public int[] GetRewardItemCountList() { return ConvertToIntList(this.RewardItemCountList); }

		/// <summary>
		/// Empty entries are dropped, so "10;;20;" gives [10, 20]. A non-numeric entry makes
		/// Convert throw FormatException, and a null column throws on Split.
		/// </summary>
		private int[] ConvertToIntList(string _strListValue) {
			string[] list = _strListValue.Split(DELIMITER_CHAR_LIST, System.StringSplitOptions.RemoveEmptyEntries);
			int[] retVal = new int[list.Length];
			for (int i = 0; i < list.Length; ++i) {
				retVal[i] = System.Convert.ToInt32(list[i]);
			}
			return retVal;
		}
		private long[] ConvertToLongList(string _strListValue) {
			string[] list = _strListValue.Split(DELIMITER_CHAR_LIST, System.StringSplitOptions.RemoveEmptyEntries);
			long[] retVal = new long[list.Length];
			for (int i = 0; i < list.Length; ++i) {
				retVal[i] = System.Convert.ToInt64(list[i]);
			}
			return retVal;
		}
	}
}
