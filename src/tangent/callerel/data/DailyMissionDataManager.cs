/*
 * Runs the daily word mission. SetData loads the mission rows and then runs Init, which creates
 * the PlayerPrefs-backed state, so SetData must come before the other calls; SetRewardData
 * supplies the per-day rewards. The expiry time, day count, success flag, mission ID and
 * collected-letter count are persisted, while the word is looked up in memory from the ID.
 * TimeSpanToExpire, NextDailyMissionLetter and ObtainOneLetter first call CheckExpire. After the
 * daily UTC cut-off, CheckExpire either advances or resets the day streak and picks a new mission.
 * Listeners are told through the static events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using tangent.callerel.item;
using tangent.callerel.constant;

namespace tangent.callerel.data {
	public class DailyMissionDataManager : DataLoader {
		private static DailyMissionDataManager s_objSingleton;

		private List<DailyMissionData> m_aDailyMissionData;

		private List<DailyMissionRewardData> m_aDailyReward;

		private PlayerPrefsDateTime m_ppdtCurrentMissionExpireDateTime;
		private PlayerPrefsInteger m_ppnDayCount;
		private PlayerPrefsInteger m_ppnCurrentMissionSuccess;
		private PlayerPrefsInteger m_ppnCurrentDailyMissionID;
		private string m_strDailyMissionWord;
		private PlayerPrefsInteger m_ppnObtainLetterCount;

		private DailyMissionDataManager() {
		}

		public static DailyMissionDataManager Instance {
			get {
				if (s_objSingleton == null) {
					s_objSingleton = new DailyMissionDataManager();
				}
				return s_objSingleton;
			}
		}

		public delegate void ON_OBTAIN_ONE_LETTER();
		public static event ON_OBTAIN_ONE_LETTER OnObtainOneLetter;

		public delegate void ON_COMPLETE_DAILY_MISSION(DailyMissionRewardData objRewardData);
		public static event ON_COMPLETE_DAILY_MISSION OnCompleteDailyMission;

		public delegate void ON_COMPLETE_WHOLE_DAILY_MISSION();
		public static event ON_COMPLETE_WHOLE_DAILY_MISSION OnCompleteWholeDailyMission;

		public delegate void ON_CHANGE_DAILY_MISSION();
		public static event ON_CHANGE_DAILY_MISSION OnChangeDailyMission;

		public DateTime CurrentMissionExpireDateTime {
			get { return m_ppdtCurrentMissionExpireDateTime.Value; }
		}

		public int DayCount {
			get {
				// CheckExpire can store a count above the maximum, so reading clamps it to
				// MAX_DAILY_MISSION_DAY_COUNT.
				int nValue = m_ppnDayCount.Value;
				if (nValue > GameConstant.MAX_DAILY_MISSION_DAY_COUNT) {
					nValue = GameConstant.MAX_DAILY_MISSION_DAY_COUNT;
				}
				return nValue;
			}
		}


		public bool CurrentMissionSuccess {
			get { return m_ppnCurrentMissionSuccess.Value == 1 ? true : false; }
		}

		public int CurrentMissionID {
			get { return m_ppnCurrentDailyMissionID.Value; }
		}

		public string CurrentMissionWord {
			get { return m_strDailyMissionWord; }
		}

		public int ObtainLetterCount {
			get { return m_ppnObtainLetterCount.Value; }
		}

		private void Init() {
			DateTime cThisDayExpire = NextExpireDateTime();

			m_ppdtCurrentMissionExpireDateTime = PlayerPrefsDateTime.Create("CurrentDailyMissionExpireDateTime", cThisDayExpire);
			m_ppnDayCount = PlayerPrefsInteger.Create("DailyMissionDayCount", 1);
			m_ppnCurrentMissionSuccess = PlayerPrefsInteger.Create("CurrentDailyMissionSuccess", 0);

			// A random ID is drawn first so it can be passed to Create for the mission ID key.
			int  missionID = PickOne_DailyMissionID();
			m_ppnCurrentDailyMissionID = PlayerPrefsInteger.Create("DailyMissionID", missionID);

			// Must come after the mission ID entry is created, because the word lookup reads
			// CurrentMissionID.
			SetDailyMissionWord();

			m_ppnObtainLetterCount = PlayerPrefsInteger.Create("ObtainLetterCount", 0);
		}

		public override void DataClear() {
			if (m_aDailyMissionData != null) {
				m_aDailyMissionData.Clear();
			}
		}

		public override void SetData(string strCSV) {
			CSV2Class<DailyMissionData> clsDailyCSV = new CSV2Class<DailyMissionData>();
			clsDailyCSV.Load(strCSV);

			m_aDailyMissionData = clsDailyCSV.All;


			Init();
		}

		public void SetRewardData(List<DailyMissionRewardData> aDailyReward) {
			m_aDailyReward = aDailyReward;
		}

		public List<DailyMissionRewardData> DailyRewardArray {
			get { return m_aDailyReward; }
		}

		public DailyMissionRewardData CurrentRewardData {
			// Rewards are indexed by day: day 1 uses element 0 and day 3 uses element 2, so the
			// list needs at least as many rows as the highest day count.
			get { return m_aDailyReward[DayCount - 1]; }
		}

		private void CheckExpire() {
			DateTime now = DateTime.UtcNow;
			if (now > CurrentMissionExpireDateTime) {
				// The streak restarts at day 1 unless the mission was finished and the check comes
				// less than a day after expiry.
				int nCurrentDayCount = 1;

				if (CurrentMissionSuccess) {
					// With expiry at 04:00 UTC and the mission done, a check at 10:00 that day is
					// 6 hours late and advances the day; a check at 05:00 the next day is 25 hours
					// late and resets it.
					if ((now - CurrentMissionExpireDateTime).TotalDays < 1d) {
						nCurrentDayCount = DayCount + 1;
					}
				} 

				// Going past the last day fires the whole-mission event, but the raw count is
				// still stored, and DayCount clamps it on read.
				if (nCurrentDayCount > GameConstant.MAX_DAILY_MISSION_DAY_COUNT) {
					CompleteWholeDailyMission();
				}

				m_ppnDayCount.SetValue(nCurrentDayCount);

				ChangeDailyMission();
			}
		}

		public TimeSpan TimeSpanToExpire() {
			CheckExpire();

			return CurrentMissionExpireDateTime - DateTime.UtcNow;
		}

		private void SetDailyMissionWord() {
			foreach (var dailyMissionData in m_aDailyMissionData) {
				if (CurrentMissionID == dailyMissionData.ID) {
					m_strDailyMissionWord = dailyMissionData.Text;
					
					return;
				}
			}

			// When no row has the ID, the word keeps whatever value it had before.
			Debug.LogError("not found daily mission data : " + CurrentMissionID.ToString());
			Debug.Break();
		}

		private void ChangeDailyMission() {

			int nDailyMissionID;

			// Redraws until the ID differs from the current one, so the data needs at least two
			// distinct IDs or this loop never ends.
			do {
				nDailyMissionID = PickOne_DailyMissionID();
			} while (nDailyMissionID == CurrentMissionID);

			m_ppnCurrentDailyMissionID.SetValue(nDailyMissionID);

			SetDailyMissionWord();

			// Letters, success and expiry are reset before the change event, so listeners see the
			// new mission's clean state.
			m_ppnObtainLetterCount.SetValue(0);
			m_ppnCurrentMissionSuccess.SetValue(0);

			m_ppdtCurrentMissionExpireDateTime.SetValue(NextExpireDateTime());			

			if (OnChangeDailyMission != null) {
				OnChangeDailyMission();
			}
		}

		private DateTime NextExpireDateTime() {
			DateTime cNextExpire;

			// Today's UTC date plus the 04:00 base time: at 02:00 UTC this gives 04:00 today, and
			// at 05:00 UTC it gives 04:00 tomorrow.
			cNextExpire = DateTime.UtcNow.Date.Add(DateTimeManager.TimeOfDay_Base);

			if (cNextExpire < DateTime.UtcNow) {
				cNextExpire = cNextExpire.AddDays(1);
			}

			return cNextExpire;
		}

		private int PickOne_DailyMissionID() {
			// The int overload excludes the upper bound, giving an index from 0 to Count - 1.
			int nRandom = UnityEngine.Random.Range(0, m_aDailyMissionData.Count);

			return m_aDailyMissionData[nRandom].ID;
		}

		public string NextDailyMissionLetter() {
			CheckExpire();

			if (!CurrentMissionSuccess) {
				// Returns the next uncollected letter: for COIN with two letters collected, index
				// 2 gives "I".
				return CurrentMissionWord.Substring(ObtainLetterCount, 1);
			}

			return string.Empty;
		}



		public void ObtainOneLetter() {
			CheckExpire();

			if (!CurrentMissionSuccess) {
				// The count rises before the length check, so the letter that brings it to the
				// word length (4 for COIN) completes the mission.
				m_ppnObtainLetterCount.SetValue(ObtainLetterCount + 1);

				if (OnObtainOneLetter != null) {
					OnObtainOneLetter();
				}

				if (ObtainLetterCount == CurrentMissionWord.Length) {
					CompleteDailyMission();
				}
			}
		}

		/// <summary>
		/// The reward is granted whether or not a listener is subscribed.
		/// </summary>
		private void CompleteDailyMission() {
			// The success flag is set first, so later ObtainOneLetter calls stop adding letters.
			m_ppnCurrentMissionSuccess.SetValue(1);

			DailyMissionRewardData cReward = CurrentRewardData;

			// RewardItemID must name an ITEM_PREDEFINED_ID member, or Enum.Parse throws
			// ArgumentException.
			Inventory.Instance.AddItem((ITEM_PREDEFINED_ID)System.Enum.Parse(typeof(ITEM_PREDEFINED_ID), cReward.RewardItemID), cReward.RewardItemCount);

			if (OnCompleteDailyMission != null) {
				OnCompleteDailyMission(cReward);
			}

			UserTaskManager.Instance.OnCompleteDailyMission();            
		}

		private void CompleteWholeDailyMission() {
			if (OnCompleteWholeDailyMission != null) {
				OnCompleteWholeDailyMission();
			}
		}
	}
}
