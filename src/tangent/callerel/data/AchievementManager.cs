/*
 * Owns the built achievement list and routes game events to the achievements they concern, through
 * a private index by event type and by reset flag. OnDataLoadComplete must run first. It restores
 * saved progress, which fills every SaveStr that Save joins, and it creates the router, which the
 * event methods need. Save writes every achievement's segment in one value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using tangent.gamelib.usertask;

namespace tangent.callerel.data {
	public class AchievementManager {
		private static AchievementManager s_objSingleton = null;
		
		private Achievement[] m_achievementList;	//업적은 최초 접속 이후 변하지 않는다.
		private AchievementProgressEventManager m_progressEventManager;
		private AchievementSerializer m_serializer = new AchievementSerializer();

		public delegate void OnSubAchievementCompleteDelegate(Achievement _achievement, int _subIndex);
		/// <summary>
		/// Raised through HandleCompletedSubAchievement whenever a tier reaches COMPLETE during a
		/// progress event.
		/// </summary>
		public event OnSubAchievementCompleteDelegate OnSubAchievementComplete;
		public static AchievementManager Instance {
			get {
				if (s_objSingleton == null) {
					s_objSingleton = new AchievementManager();
				}
				return s_objSingleton;
			}
		}
		public Achievement[] AllAchievementList { get { return m_achievementList; } }
		
		/// <summary>
		/// A non-zero _resetEventType also applies that reset after the progress step, and one save
		/// covers both.
		/// </summary>
		public void OnProgressEvent(int _eventTypeID, int _itemID, long _progressCount, int _resetEventType = 0) {
			m_progressEventManager.OnProgressEvent(_eventTypeID, _itemID, _progressCount, _resetEventType);
		}
		public void OnResetEvent(int _resetEventType) {
			m_progressEventManager.OnResetEvent(_resetEventType);
		}
		public void ResetProgressByEventType(int _eventTypeID, int _itemID) {
			m_progressEventManager.ResetProgressByEventType(_eventTypeID, _itemID);
		}

		public void OnDataLoadComplete(Achievement[] _achievementList) {
			m_achievementList = _achievementList;
			m_serializer.Load(m_achievementList);
			
			m_progressEventManager = new AchievementProgressEventManager(m_achievementList);
		}
		public void HandleCompletedSubAchievement(Achievement _achievement, int _subIndex) {
			if (OnSubAchievementComplete != null) {
				OnSubAchievementComplete.Invoke(_achievement, _subIndex);
			}
		}

		public void Save() {
			m_serializer.Save(m_achievementList);
		}
		

		private class AchievementProgressEventManager {
			/// <summary>
			/// Indexed directly by event type ID. Only 27 slots are created, so an achievement or
			/// event whose ID is 27 or more throws.
			/// </summary>
			private List<List<Achievement>> m_achievementListByEvnetTypeId = new List<List<Achievement>>();
			/// <summary>
			/// One key for each reset enum member other than NONE and MAX. An achievement is listed
			/// under every member whose bits its ResetEventTypeIDList shares.
			/// </summary>
			private Dictionary<int, List<Achievement>> m_achievementListByResetEventTypeID = new Dictionary<int, List<Achievement>>();
			
			public AchievementProgressEventManager(Achievement[] _achievementList) {
				var resetEventEnumList = System.Enum.GetValues(typeof(USERTASK_RESET_EVENT_TYPE)).Cast<USERTASK_RESET_EVENT_TYPE>();

				for (int i = 0; i < 27; ++i) {
					m_achievementListByEvnetTypeId.Add(new List<Achievement>());
				}
				foreach (USERTASK_RESET_EVENT_TYPE resetEventEnum in resetEventEnumList) {
					switch (resetEventEnum) {
					case USERTASK_RESET_EVENT_TYPE.NONE:
					case USERTASK_RESET_EVENT_TYPE.MAX:
					break;
					default:
					m_achievementListByResetEventTypeID[(int)resetEventEnum] = new List<Achievement>();
					break;
					}
				}
				foreach( Achievement achievement in _achievementList) {
					m_achievementListByEvnetTypeId[achievement.eventTypeID].Add(achievement);
					if ( achievement.ResetEventTypeIDList > 0 ) {
						foreach (USERTASK_RESET_EVENT_TYPE resetEventEnum in resetEventEnumList) {
							switch (resetEventEnum) {
							case USERTASK_RESET_EVENT_TYPE.NONE:
							case USERTASK_RESET_EVENT_TYPE.MAX:
							break;
							default:
							// This is a bit test. For example, a mask of 6 would match members
							// whose values are 2 or 4, placing the achievement in both lists.
							if ((achievement.ResetEventTypeIDList & (int)resetEventEnum) > 0) {
								m_achievementListByResetEventTypeID[(int)resetEventEnum].Add(achievement);
							}
							break;
							}
						}
					}
				}
			}
			
			/// <summary>
			/// Progress is applied first and the optional reset second. Save runs once, and only if
			/// either step changed something.
			/// </summary>
			public void OnProgressEvent(int _eventTypeID, int _itemID, long _progressCount, int _resetEventTypeID) {
				bool progressed = false;
				foreach (Achievement achievement in m_achievementListByEvnetTypeId[_eventTypeID]) {
					if (achievement.OnProgressEvent(_eventTypeID, _itemID, _progressCount)) {
						progressed = true;
					}
				}

				if (_resetEventTypeID != 0 && OnResetEvent(_resetEventTypeID, false)) {
					progressed = true;
				}

				if (progressed) {
					AchievementManager.Instance.Save();
				}
			}

			/// <summary>
			/// The dictionary indexer throws KeyNotFoundException for keys that were not built,
			/// such as NONE or a combined mask. When _saveImmediately is true, this saves even if
			/// nothing changed.
			/// </summary>
			public bool OnResetEvent(int _resetEventTypeID, bool _saveImmediately = true) {
				bool bProgressed = false;
				var achievementList = this.m_achievementListByResetEventTypeID[_resetEventTypeID];
				if (achievementList != null && achievementList.Count > 0) {
					foreach (var achievement in achievementList) {
						if (achievement.OnResetEvent(_resetEventTypeID)) {
							bProgressed = true;
						}
					}
				}
				if (_saveImmediately)
					AchievementManager.Instance.Save();
				return bProgressed;
			}
			
			/// <summary>
			/// Routed by event type like OnProgressEvent, and saved only when some achievement
			/// changed.
			/// </summary>
			public void ResetProgressByEventType(int _eventTypeID, int _itemID) {
				bool progressed = false;
				foreach (Achievement achievement in m_achievementListByEvnetTypeId[_eventTypeID]) {
					if (achievement.ResetProgressByEventType(_eventTypeID, _itemID)) {
						progressed = true;
					}
				}
				if (progressed) {
					AchievementManager.Instance.Save();
				}
			}
		}
	}
}
