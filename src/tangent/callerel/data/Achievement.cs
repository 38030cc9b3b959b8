/*
 * Tracks one achievement's runtime progress across its ordered tiers (sub achievements). Progress
 * and reset events from the AchievementManager router are passed to each tier, and tier
 * completions are counted here. Tier rewards are paid strictly in tier order. After any change the
 * cached save string is rebuilt, so AchievementManager.Save can write it. ApplySavedData must run
 * after the serializer has restored each tier's state, because it recounts completions from those
 * states.
 */
using System.Collections.Generic;
using System;
using tangent.gamelib.usertask;
using tangent.callerel.ui.sprite;
using tangent.callerel.item;
using UnityEngine;

namespace tangent.callerel.data {
	public class Achievement {
		/// <summary>
		/// Trophy of a tier; the value is the zero-based tier index.
		/// </summary>
		public enum TYPE {
			BRONZE_TROPHY = 0,
			SILVER_TROPHY,
			GOLD_TROPHY,
		}

		private readonly int m_index;
		private readonly SubAchievement[] m_subAchievementList;
		private readonly int m_eventTypeID;
		private readonly int m_rewardItemID;
		private readonly HashSet<int> m_eventTargetItemIDList;
		private readonly UserTask.PROGRESS_TYPE m_progressType;
		private readonly int m_resetEventTypeIDList;

		/// <summary>
		/// Number of tiers in the COMPLETE state. It is recomputed in ApplySavedData and
		/// incremented in OnProgressEvent, and IsAllSubAchievementComplete compares it against the
		/// tier count.
		/// </summary>
		private int m_subAchievementCompleteCount = 0;
		/// <summary>
		/// Tiers 0 through this count minus one have had their rewards paid; because payment goes
		/// strictly in order, one number is enough.
		/// </summary>
		private int m_subAchievementRewardProvidedCount = 0;
		private string m_displayString = null;
		private string m_SubAchievementDisplayStringTemplate = null;
		/// <summary>
		/// Cached segment for the save string, kept as the serializer writes it. It is null until
		/// ApplySavedData or UpdateSaveStr fills it, and AchievementSerializer.Save joins these
		/// segments for every achievement.
		/// </summary>
		private string m_saveStr = null;
		

		internal Achievement(int _index, SubAchievement[] _subAchievemnetList, 
							 int _eventTypeID, int _rewardItemID, HashSet<int> _eventTargetItemIDList,
							 UserTask.PROGRESS_TYPE _progressType, int _resetEventTypeIDList) {
			m_index = _index;
			m_subAchievementList = _subAchievemnetList;
			m_eventTypeID = _eventTypeID;
			m_rewardItemID = _rewardItemID;
			m_eventTargetItemIDList = _eventTargetItemIDList;
			m_progressType = _progressType;
			m_resetEventTypeIDList = _resetEventTypeIDList;
		}

		public int Index { get { return m_index; } }
		public int EventTypeID { get { return m_eventTypeID; } }
		public int ResetEventTypeIDList { get { return m_resetEventTypeIDList; } }
		public int RewardItemID { get { return m_rewardItemID; } }
		public int SubAchievementCount { get { return m_subAchievementList.Length; } }
		public bool IsAllSubAchievementComplete { get { return this.SubAchievementCount == m_subAchievementCompleteCount; } }
		public bool IsAllSubAchievementRewardProvided { get { return this.SubAchievementCount == m_subAchievementRewardProvidedCount; } }
		public int SubAchievementCompleteCount { get { return m_subAchievementCompleteCount; } }
		public int SubAchievementRewardProvidedCount { get { return m_subAchievementRewardProvidedCount; } }
		public string DisplayString { get { return m_displayString; } internal set { m_displayString = value; } }
		internal int eventTypeID { get { return m_eventTypeID; } }
		internal string SubAchievementDisplayStringTemplate { set { m_SubAchievementDisplayStringTemplate = value; } }
		internal SubAchievement[] SubAchievementList { get { return m_subAchievementList; } }
		internal string SaveStr { get { return m_saveStr; } }

		public SubAchievement GetSubAchievement(int _index) { return m_subAchievementList[_index]; }
		/// <summary>
		/// For TRAVEL_KORTH_COUNT the tier target is divided by 1000 with integer division before
		/// formatting, so a CompleteCount of 5500 shows as 5. Every other event type shows the raw
		/// target.
		/// </summary>
		public string GetSubAchievementDisplayString(int _subIndex) {
			if (m_eventTypeID == (int)USERTASK_EVENT_TYPE.TRAVEL_KORTH_COUNT) {
				long count = m_subAchievementList[_subIndex].CompleteCount / 1000;
				return string.Format(m_SubAchievementDisplayStringTemplate, count);
			}
			else
				return string.Format(m_SubAchievementDisplayStringTemplate, m_subAchievementList[_subIndex].CompleteCount);
		}
		public Sprite GetSubAchievementIconSprite(int _subIndex) { return UISprite.Instance.GetSubAchievement(_subIndex); }
		
		/// <summary>
		/// Only acts when _subIndex equals the count of rewards already paid. A repeated or
		/// out-of-order claim does nothing. Otherwise the item is added, the count goes up, the
		/// save string is rebuilt and written, and the user task manager is told about the obtained
		/// item.
		/// </summary>
		public void ProvideReward(int _subIndex) {
			if (m_subAchievementRewardProvidedCount == _subIndex) {
				Inventory.Instance.AddItem(m_rewardItemID, m_subAchievementList[_subIndex].RewardCount);
				m_subAchievementRewardProvidedCount++;
				UpdateSaveStr();
				AchievementManager.Instance.Save();
				UserTaskManager.Instance.OnObtainItem(m_rewardItemID, m_subAchievementList[_subIndex].RewardCount );
			}
		}
		/// <summary>
		/// With a paid count of 2, tiers 0 and 1 report true and tier 2 reports false.
		/// </summary>
		public bool isRewardProvided(int _subIndex) {
			return m_subAchievementRewardProvidedCount > _subIndex;
		}

		/// <summary>
		/// The rewards-paid count comes from the save, while the complete count is rebuilt from the
		/// tiers' current states. A null save string means nothing was loaded, so a fresh segment
		/// is built from the current state.
		/// </summary>
		public void ApplySavedData(int _subAchievementRewardProvidedCount, string _savedStr) {
			m_subAchievementRewardProvidedCount = _subAchievementRewardProvidedCount;

			this.m_subAchievementCompleteCount = 0;
			foreach (var subAchievement in m_subAchievementList) {
				if (subAchievement.State == UserTask.STATE_TYPE.COMPLETE)
					this.m_subAchievementCompleteCount++;
			}

			m_saveStr = _savedStr;
			if (m_saveStr == null) {
				UpdateSaveStr();
			}
		}

		/// <summary>
		/// Returns false at once when every tier is complete. Only ACTIVATED tiers receive the
		/// event. With ONLY_ONE the loop stops at the first activated tier, so only the lowest
		/// unfinished tier advances; otherwise all activated tiers advance together.
		/// </summary>
		public bool OnProgressEvent(int _eventTypeID, int _itemID, long _progressCount) {
			if (this.IsAllSubAchievementComplete) return false;

			bool bChangeOccurred = false;
			for (int i = 0; i < m_subAchievementList.Length; i++) {
				if (m_subAchievementList[i].State == UserTask.STATE_TYPE.ACTIVATED) {

					if (m_subAchievementList[i].OnProgressEvent(_eventTypeID, _itemID, _progressCount) != 0) {
						bChangeOccurred = true;
						if (m_subAchievementList[i].State == UserTask.STATE_TYPE.COMPLETE) {
							m_subAchievementCompleteCount++;
							AchievementManager.Instance.HandleCompletedSubAchievement(this, i);
							if (_eventTypeID != (int)USERTASK_EVENT_TYPE.COLLECT_GOODS_COUNT)
								UserTaskManager.Instance.OnAwardHunter();
						}
						// Percent of the tier target reached, computed in float and then
						// truncated; for example, 30 of 120 gives 25.
						int progressValue = (int)(((float)m_subAchievementList[i].ProgressCount / (float)m_subAchievementList[i].CompleteCount) * 100);
						GameCenterManager.Instance.UnlockAchievement((USERTASK_EVENT_TYPE)_eventTypeID, progressValue);
					}
					if (m_progressType == UserTask.PROGRESS_TYPE.ONLY_ONE) {
						break;
					}
				}
			}

			if (bChangeOccurred) {
				UpdateSaveStr();
			}

			return bChangeOccurred;
		}

		/// <summary>
		/// Sends the reset to every tier regardless of state, but only while at least one tier is
		/// unfinished. This rebuilds the save string without writing it; the caller saves.
		/// </summary>
		internal bool OnResetEvent(int _resetEventTypeID) {
			if (this.IsAllSubAchievementComplete) return false;
			bool bChangeOccurred = false;

			for (int i = 0; i < m_subAchievementList.Length; i++) {
				if (m_subAchievementList[i].OnResetEvent(_resetEventTypeID) != 0) {
					bChangeOccurred = true;
				}
			}
			if (bChangeOccurred) {
				UpdateSaveStr();
			}
			return bChangeOccurred;
		}

		
		//Server에서 온 유저 업적에 대해, 해당 업적 이벤트의 currentProgress를 0으로 초기화 
		public bool ResetProgressByEventType(int _eventTypeID, int _itemID) {
			// Unlike OnResetEvent, this runs even when every tier is complete. Each tier decides
			// for itself whether the event type and item match.
			bool bChangeOccurred = false;
			for (int i = 0; i < m_subAchievementList.Length; ++i) {
				if (m_subAchievementList[i].ResetProgressByEventType(_eventTypeID, _itemID) != 0) {
					bChangeOccurred = true;
				}
			}
			if (bChangeOccurred) {
				UpdateSaveStr();
			}
			return bChangeOccurred;
		}

		/// <summary>
		/// This only refreshes the cached segment; nothing is persisted until
		/// AchievementManager.Save runs.
		/// </summary>
		internal void UpdateSaveStr() {
			m_saveStr = AchievementSerializer.CreateAchievementSaveStr(this);
		}
	}
}
