/*
 * Joins the achievement table rows with the display string rows to build Achievement objects, then
 * hands the result to AchievementManager. The two setters may be called in either order. Each one
 * triggers a build, which does nothing until both lists are non-null. After a build the singleton
 * is discarded, so the next Instance access starts with both lists empty.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using tangent.gamelib.localization;
using tangent.gamelib.usertask;

namespace tangent.callerel.data {
	public class AchievementDataManager {
		private static AchievementDataManager s_objSingleton = null;

		private List<AchievementData> m_achievementDataList;
		private List<DisplayStringCSV> m_achievementStringDataList;

		public static AchievementDataManager Instance {
			get {
				if (s_objSingleton == null) {
					s_objSingleton = new AchievementDataManager();
				}
				return s_objSingleton;
			}
		}

		public void SetAchievementData(List<AchievementData> _achievementDataList) {
			m_achievementDataList = _achievementDataList;
			BuildAchievementList();
		}

		public void SetAchievemenStringData(List<DisplayStringCSV> _achievementStringDataList) {
			m_achievementStringDataList = _achievementStringDataList;
			BuildAchievementList();
		}

		private void BuildAchievementList() {
			if (m_achievementDataList == null || m_achievementStringDataList == null) {
				return;
			}
			
			// Each achievement's index is its row position, not AchievementData.Index. Display
			// string IDs and saved segments both refer to this position.
			Achievement[] allAchievementList = new Achievement[m_achievementDataList.Count];
			for (int i = 0; i < m_achievementDataList.Count; ++i) {
				AchievementData achievementData = m_achievementDataList[i];

				long[] CompleteCountList = achievementData.GetCompleteCountList();
				int[] RewardItemCountList = achievementData.GetRewardItemCountList();

				// The tier count comes from the completion targets. The reward count list needs at
				// least that many entries, or indexing it below throws IndexOutOfRangeException.
				int subCount = CompleteCountList.Length;
				// The EventType text must exactly name a USERTASK_EVENT_TYPE member; otherwise
				// Enum.Parse throws.
				int eventTypeID = (int)(USERTASK_EVENT_TYPE)Enum.Parse(typeof(USERTASK_EVENT_TYPE), achievementData.EventType);
				HashSet<int> eventTargetItemIDList = UserTaskManager.ParseTargetItemIdList(achievementData.TargetItemIDList);
				UserTask.PROGRESS_TYPE progressType = UserTaskManager.GetProgressTypeForEvent(eventTypeID);
				int resetEventTypeIDList = UserTaskManager.GetResetEventTypeIDList(achievementData.ResetEventType);
				
				SubAchievement[] subAchievementList = new SubAchievement[subCount];
				for (int j = 0; j < subCount; ++j) {
					subAchievementList[j]
						= new SubAchievement(j, CompleteCountList[j],
											 eventTypeID, eventTargetItemIDList,
											 progressType, resetEventTypeIDList,
											 RewardItemCountList[j]);
				}
				allAchievementList[i] = new Achievement(i, subAchievementList,
														eventTypeID, achievementData.GetRewardItemID(), eventTargetItemIDList,
														progressType, resetEventTypeIDList);
			}
			
			// The localization language text must name a SUPPORTED_LANGUAGE_TYPE member, or
			// Enum.Parse throws.
			SUPPORTED_LANGUAGE_TYPE langEnum = (SUPPORTED_LANGUAGE_TYPE)Enum.Parse(typeof(SUPPORTED_LANGUAGE_TYPE), LocalizationManager.Instance.Language);
			foreach (var displayStirngCSV in m_achievementStringDataList) {
				// An ID without 's', such as "3", sets the title of achievement 3. An ID with 's'
				// loses its last character, so "3s" sets achievement 3's tier text template.
				// Either number must be within the built array.
				if (displayStirngCSV.ID.IndexOf('s') < 0) {
					int id = System.Convert.ToInt32(displayStirngCSV.ID);
					allAchievementList[id].DisplayString = displayStirngCSV.GetStringByLanguage(langEnum);
				}
				else {
					int subID = System.Convert.ToInt32(displayStirngCSV.ID.Substring(0, displayStirngCSV.ID.Length - 1));
					allAchievementList[subID].SubAchievementDisplayStringTemplate = displayStirngCSV.GetStringByLanguage(langEnum);
				}
			}
			AchievementManager.Instance.OnDataLoadComplete(allAchievementList);

			// Dropping the singleton releases both source lists once the built achievements belong
			// to AchievementManager.
			s_objSingleton = null;
		}
	}
}
