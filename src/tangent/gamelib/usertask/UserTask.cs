/*
 * Tracks one task's progress toward a target count from game events. UpdateState must set the task
 * to ACTIVE before events count. OnProgressEvent then advances progress by the task's
 * PROGRESS_TYPE rule and marks the task COMPLETE once the target is reached. Events of other types
 * may reset progress. Each event method returns a progress amount, which is negative when a reset
 * wipes progress.
 */
using System;
using System.Collections.Generic;

namespace tangent.gamelib.usertask
{
	public class UserTask
	{
		/// <summary>
		/// The aliases share values: ACTIVATED and CURRENT equal ACTIVE, and COMPLETED equals
		/// COMPLETE.
		/// </summary>
		public enum STATE_TYPE
		{
			NULL = 0,
			INACTIVE,
			ACTIVE,
			COMPLETE,
			ACTIVATED = ACTIVE,
			CURRENT = ACTIVE,
			COMPLETED = COMPLETE,
		}

		public enum PROGRESS_TYPE
		{
			NULL = 0,
			ADD_COUNT,
			BREAK_RECORD,
			EXACTLY_SAME_VALUE,
			ONLY_ONE,
			KEEP,
			CONSECUTIVE,
			MAX_CONSECUTIVE,
		}

		protected readonly int m_index;
		protected readonly long m_completeCount;

		protected readonly int m_eventTypeID;
		private readonly HashSet<int> m_eventTargetItemIDList;
		/// <summary>
		/// A bit mask of reset event types, tested with &amp; in OnResetEvent.
		/// </summary>
		protected readonly int m_resetEventTypeIDList;

		protected readonly PROGRESS_TYPE m_progressType;
		
		protected long m_progressCount;

		protected UserTask.STATE_TYPE m_stateType = UserTask.STATE_TYPE.INACTIVE;
		protected string m_displayString;

		public UserTask(int _index, long _completeCount, int _eventTypeID, HashSet<int> _eventTargetItemIDList, PROGRESS_TYPE _progressType, int _resetEventTypeIDList)
		{
			m_index = _index;
			m_completeCount = _completeCount;

			m_eventTypeID = _eventTypeID;
			m_eventTargetItemIDList = _eventTargetItemIDList;
			
			m_progressType = _progressType;

			m_resetEventTypeIDList = _resetEventTypeIDList;
		}

		////////////////////////////////////////////////////////////////
		// public properties
		////////////////////////////////////////////////////////////////

		public int Index
		{
			get { return m_index; }
		}

		public int EventTypeID
		{
			get { return m_eventTypeID; }
		}

		public long CompleteCount
        {
			get { return m_completeCount; }
		}

		public long ProgressCount
		{
			get { return m_progressCount; }
		}

		public UserTask.STATE_TYPE State
		{
			get { return m_stateType; }
		}

		public bool IsComplete
		{
			get { return m_stateType == UserTask.STATE_TYPE.COMPLETE; }
		}

		public string DisplayString
		{
			get { return m_displayString; }
			set { m_displayString = value; }
		}

		////////////////////////////////////////////////////////////////
		// event callback
		////////////////////////////////////////////////////////////////

		public virtual long OnProgressEvent(int _eventTypeID, int _itemID, long _progressCount, int _resetEventType = 0)
		{
            long iWaitingForProgress = 0;

            // Inactive and completed tasks ignore every event and report 0.
            if (m_stateType != STATE_TYPE.ACTIVE) return iWaitingForProgress;

			// An event of another type cannot advance this task, but it may wipe progress if its
			// reset type matches. A null target set accepts any item.
			if (m_eventTypeID != _eventTypeID)
			{
				iWaitingForProgress = OnResetEvent(_resetEventType);
				return iWaitingForProgress;
			}

			if (m_eventTargetItemIDList == null || m_eventTargetItemIDList.Contains(_itemID) == true)
            {
				switch (m_progressType)
				{
					case UserTask.PROGRESS_TYPE.ADD_COUNT:
					case UserTask.PROGRESS_TYPE.ONLY_ONE:
					case UserTask.PROGRESS_TYPE.KEEP:
					case UserTask.PROGRESS_TYPE.CONSECUTIVE:
						// These rules clamp at the target. For example, target 10, progress 7 and
						// an event of 5 give progress 10 and return 3.
						if (m_completeCount <= (m_progressCount + _progressCount))
						{
							iWaitingForProgress = m_completeCount - m_progressCount;
							m_progressCount = m_completeCount;
						}
						else
						{
							iWaitingForProgress = _progressCount;
							m_progressCount += _progressCount;
						}
						break;

                    case UserTask.PROGRESS_TYPE.BREAK_RECORD:
						// A single event must reach the target. Target 100 with event 120 sets
						// progress to 100 and returns 120. An event of 80 drops progress to 0 and
						// returns 0.
						if (_progressCount >= m_completeCount)
						{
							m_progressCount = m_completeCount;
							iWaitingForProgress = _progressCount;
						}
						else
						{
							m_progressCount = 0;
						}
						break;

					case UserTask.PROGRESS_TYPE.MAX_CONSECUTIVE:
						// Keeps the best value seen, capped at the target. Target 10, progress 4
						// and event 7 give progress 7 and return 3. An event of 3 changes nothing.
						if (_progressCount > m_progressCount)
						{
							iWaitingForProgress = Math.Min(_progressCount, m_completeCount) - m_progressCount;
							m_progressCount = Math.Min(_progressCount, m_completeCount);
						}
						break;

					case UserTask.PROGRESS_TYPE.EXACTLY_SAME_VALUE:
						// Only an exact hit counts. Any other value clears progress and returns 0.
						if (_progressCount == m_completeCount)
						{
							m_progressCount = _progressCount;
                            iWaitingForProgress = _progressCount;
						}
						else
						{
							m_progressCount = 0;
						}
						break;
				}

				if (m_progressCount >= m_completeCount) m_stateType = UserTask.STATE_TYPE.COMPLETE;
			}

			return iWaitingForProgress;
		}

		public long OnResetEvent(int _resetEventType)
		{
			long iWaitingForProgress = 0;

			// Resets only an active task that has progress, and only when the reset type shares a
			// bit with the mask. For example, mask 6 and type 2 give 6 & 2 = 2, so progress 5
			// becomes 0 and -5 is returned.
			if (m_stateType == STATE_TYPE.ACTIVE && m_progressCount > 0 && _resetEventType > 0 && (m_resetEventTypeIDList & _resetEventType) > 0)
			{
				iWaitingForProgress = -m_progressCount;
				m_progressCount = 0;
			}

			return iWaitingForProgress;
        }

		public long ResetProgressByEventType(int _eventTypeID, int _itemID)
		{
			long iWaitingForProgress = 0;

			// Unlike OnProgressEvent, a null target set never matches here.
			if (m_stateType == STATE_TYPE.ACTIVE && m_progressCount > 0 && m_eventTypeID == _eventTypeID && m_eventTargetItemIDList != null && m_eventTargetItemIDList.Contains(_itemID) == true)
			{
				iWaitingForProgress = -m_progressCount;
				m_progressCount = 0;
			}

			return iWaitingForProgress;
		}

		/// <summary>
		/// Sets progress and state without checks. It is the only method here that can make a task
		/// ACTIVE.
		/// </summary>
		public void UpdateState(long _progressCount, UserTask.STATE_TYPE _stateType)
		{
			m_progressCount = _progressCount;
			m_stateType = _stateType;
		}
	}
}
