/*
 * Tracks a weekly collection event whose state lives in PlayerPrefs-backed values: a start time,
 * the stored week number, items collected and the number of raises. The week number is the count
 * of whole 7-day spans since the start time; CheckExpire, run on creation and by
 * CurrentWeekNumber_WithExpireCheck, resets the counts when the stored number differs from the
 * computed one. ObtainItem and Raise increase their counters and fire static events, and each
 * raise makes the item target larger. The CSV loader methods are left empty.
 */
using System;
using UnityEngine;

namespace tangent.callerel.data
{
	public class WeeklyEventManager : DataLoader
	{
		public delegate void	OnWeeklyEventCompleteDelegate();
		/// <summary>
		/// Instance event, raised by CheckComplete; the other three events are static.
		/// </summary>
		public event			OnWeeklyEventCompleteDelegate	OnWeeklyEventComplete;

		public delegate void ON_OBTAIN_WEEKLY_EVENT_ITEM();
		public static event ON_OBTAIN_WEEKLY_EVENT_ITEM Event_OnObtainWeeklyEventItem;

		public delegate void ON_CHANGE_WEEKLY_EVENT_WEEK_NUMBER();
		public static event ON_CHANGE_WEEKLY_EVENT_WEEK_NUMBER Event_OnChangeWeeklyEventWeekNumber;

		public delegate void ON_RAISE_WEEKLY_EVENT();
		public static event ON_RAISE_WEEKLY_EVENT Event_OnRaiseWeeklyEvent;

		private static WeeklyEventManager		s_objSingleton;

		PlayerPrefsDateTime	 m_ppdtWeeklyEventStartTime;
		PlayerPrefsInteger	 m_ppnCurrentWeekNumber;
		PlayerPrefsInteger	 m_ppnObtainItemCount;
		PlayerPrefsInteger	 m_ppnRaiseCount;

		#region Constructor
		private WeeklyEventManager()
		{
			// DateTimeManager.ThisWeek_Base is passed as the default start time.
			m_ppdtWeeklyEventStartTime	= PlayerPrefsDateTime.Create( "WeeklyEventStartTime", DateTimeManager.ThisWeek_Base );
			// A default of -1 differs from the 0 or more computed once the start time has passed,
			// so the first CheckExpire then starts a new event.
			m_ppnCurrentWeekNumber		= PlayerPrefsInteger.Create( "WeeklyEventCurrentWeekNumber", -1 );
			m_ppnObtainItemCount		= PlayerPrefsInteger.Create( "WeeklyEventObtainItemCount", 0 );
			m_ppnRaiseCount				= PlayerPrefsInteger.Create( "WeeklyEventRaiseCount", 0 );

			CheckExpire();
		}
		#endregion Constructor

		#region Singleton
		//------------------------------------------------------------------------------------------------
		public static WeeklyEventManager Instance
		{
			get
			{
				if( s_objSingleton == null )
				{
					s_objSingleton = new WeeklyEventManager();
				}
				return	s_objSingleton;
			}
		}
		#endregion Singleton

		#region Logic
		public void CheckExpire()
		{
			// Any difference resets, including a stored number that is ahead of the computed one.
			if( CurrentWeekNumber != CurrentWeekNumber_Realtime )
			{
				StartNewWeeklyEvent();
			}
		}

		private void StartNewWeeklyEvent()
		{
			// Counts are zeroed before the new week number is stored and before listeners are
			// told.
			m_ppnRaiseCount.SetValue( 0 );
			m_ppnObtainItemCount.SetValue( 0 );
			m_ppnCurrentWeekNumber.SetValue( CurrentWeekNumber_Realtime );

			if( Event_OnChangeWeeklyEventWeekNumber != null ) {
				Event_OnChangeWeeklyEventWeekNumber();
			}
		}

		public void ObtainItem()
		{
			m_ppnObtainItemCount.SetValue( ObtainItemCount + 1 );

			if( Event_OnObtainWeeklyEventItem != null )
			{
				Event_OnObtainWeeklyEventItem();
			}

			// Completion is checked after each item; the event fires once, when the count reaches the target.
			CheckComplete();
		}

		private void CheckComplete()
		{
			// Equality rather than >= makes the event fire only on the call that reaches the
			// target; further items keep IsDone true without firing again.
			if( ObtainItemCount == TargetItemCount && OnWeeklyEventComplete != null )
			{
				OnWeeklyEventComplete();
			}
		}

		public void Raise()
		{
			// Raise does not check completion; the target goes up, so IsDone can become false
			// again, e.g. 10 items meet target 10 but not the new target 30.
			m_ppnRaiseCount.SetValue( RaiseCount + 1 );

			if( Event_OnRaiseWeeklyEvent != null )
			{
				Event_OnRaiseWeeklyEvent();
			}
		}
		#endregion

		#region Get
		public int CurrentWeekNumber_Realtime
		{
			get
			{
				// Example: 15.5 days after the start time gives (int)(15.5 / 7) = 2.
				TimeSpan timeSpan = DateTime.Now - m_ppdtWeeklyEventStartTime.Value;
				// 7로 나누면 현재 몇번째 주인지 알 수 있다.
				return  (int)(timeSpan.TotalDays / 7.0);
			}
		}

		public int CurrentWeekNumber_WithExpireCheck
		{
			get
			{
				CheckExpire();
				return	CurrentWeekNumber;
			}
		}

		public int CurrentWeekNumber
		{
			get{ return m_ppnCurrentWeekNumber.Value; }
		}

		public int ObtainItemCount
		{
			get{ return m_ppnObtainItemCount.Value; }
		}

		public int RaiseCount
		{
			get{ return m_ppnRaiseCount.Value; }
		}

		public TimeSpan RemainTime
		{
			get
			{
				// Casting TotalDays to int before dividing gives the same week number as
				// CurrentWeekNumber_Realtime for times after the start; at 15.5 days the week is
				// 2, the week ends at start plus 21 days, and 5.5 days remain.
				int numberOfWeek = ( int ) ( DateTime.Now - m_ppdtWeeklyEventStartTime.Value ).TotalDays / 7;

				return m_ppdtWeeklyEventStartTime.Value.AddDays( ( numberOfWeek + 1 ) * 7 ) - DateTime.Now;
			}
		}

		public bool IsDone {
			get { return ObtainItemCount >= TargetItemCount; }
		}

		public int TargetItemCount {
			get { return GetTargetItemCount( RaiseCount ); }
		}
		private	int GetTargetItemCount( int nRaiseCount ) {
			// Triangular numbers times 10: raise counts 0, 1 and 2 give targets 10, 30 and 60;
			// (n+1)(n+2) is always even, so the division is exact.
			return ( nRaiseCount + 1) * ( nRaiseCount + 2 ) / 2 * 10;
		}

		public int GetTargetItemCount_AddedByRaise( int nRaiseCount ) {
			// Amount one raise adds, e.g. raise 2 adds 60 - 30 = 30; for 0 the raise -1 target is
			// 0, giving 10.
			return GetTargetItemCount( nRaiseCount ) - GetTargetItemCount( nRaiseCount - 1 );
		}


		public int GetRewardBoxCount( int nRaiseCount )
		{
			// Same triangular series without the factor of 10: 1, 3 and 6 boxes for raise counts
			// 0, 1 and 2.
			return ( nRaiseCount + 1) * ( nRaiseCount + 2 ) / 2;
		}
		#endregion

		#region DataLoader Interface

		public override void		DataClear() {}
		public override void		SetData( string strCSV ) {}

		#endregion
	}
}
