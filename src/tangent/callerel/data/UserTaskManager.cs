/*
 * Translates gameplay and shop events into user-task progress. Each public On... method picks a
 * USERTASK_EVENT_TYPE, an item or target ID and a count, and OnProgressEvent forwards them to
 * MissionManager and then AchievementManager, optionally followed by a reset event. The singleton
 * tracks whether a run is in progress, which items are active in that run, and whether the top
 * score has already been counted. OnStartRunning and OnEndRunning bracket a run; items started
 * with OnStartUsingRunningItem have their consecutive-use progress reset when they end or when the
 * run ends. Static helpers parse semicolon-separated CSV fields into progress types, reset bit
 * masks and target ID sets.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using tangent.callerel.item;
using tangent.gamelib.usertask;



namespace tangent.callerel.data
{
	public class UserTaskManager
	{
		private static UserTaskManager	s_objSingleton = null;

		/// <summary>
		/// Separator for the lists parsed by GetResetEventTypeIDList and ParseTargetItemIdList.
		/// </summary>
		private static char[] ITEM_ID_DELIMITER_CHAR_LIST = new char[] { ';' };

		private bool m_isRunning;
		/// <summary>
		/// Makes OnBreakMyTopScore count at most once until a new run starts or a mission set
		/// completes.
		/// </summary>
		private bool m_isBreakMyTopScore;

		/// <summary>
		/// Items whose timed effect is running; OnEndRunning resets consecutive-use progress for
		/// any still in here.
		/// </summary>
		private HashSet<int> m_activeItemListInRunning = new HashSet<int>();


		//------------------------------------------------------------------------------------------------
		
		private UserTaskManager()
		{
			// Subscribes once per instance; DataClear unsubscribes before dropping the instance.
			MissionManager.Instance.OnMissionSetComplete += new MissionManager.OnMissionSetCompleteDelegate( this.OnMissionSetComplete );
		}



		//------------------------------------------------------------------------------------------------

		public static UserTask.PROGRESS_TYPE GetProgressTypeForEvent( int _eventType ) {
			// Random box openings keep their progress, friend coins track the best consecutive
			// value, and every other event type uses CONSECUTIVE.
			if( _eventType == (int)USERTASK_EVENT_TYPE.OPEN_RANDOMBOX ) {
				return UserTask.PROGRESS_TYPE.KEEP;
			}
			else if( _eventType == (int)USERTASK_EVENT_TYPE.OBTAIN_FRIEND_COIN ) {
				return UserTask.PROGRESS_TYPE.MAX_CONSECUTIVE;
			}
			else  {
				return UserTask.PROGRESS_TYPE.CONSECUTIVE;
			}
		}



		/// <summary>
		/// Builds a bit mask: each name in the list is parsed as USERTASK_RESET_EVENT_TYPE and
		/// OR-ed in, so "USE_LUCKY_BAG;USE_COIN_BUNDLE" yields both values combined. Unknown names,
		/// MAX and INVALID_ERROR are skipped, and null or empty input returns 0.
		/// </summary>
		public static int GetResetEventTypeIDList( string _strEventTypeIDList ) {
			int result = 0;

			if( _strEventTypeIDList != null && _strEventTypeIDList.Length > 0 ) {
				string[] eventTypeIDList = _strEventTypeIDList.Split( ITEM_ID_DELIMITER_CHAR_LIST, StringSplitOptions.RemoveEmptyEntries );
				for( int i = 0; i < eventTypeIDList.Length; ++i ) {
					string strEventTypeID = eventTypeIDList[ i ];
					


					try {
						// The false argument makes the match case-sensitive; a failed parse throws
						// and the empty catch skips that name.
						USERTASK_RESET_EVENT_TYPE eventTypeID = (USERTASK_RESET_EVENT_TYPE)Enum.Parse( typeof( USERTASK_RESET_EVENT_TYPE ), strEventTypeID, false );
						if( eventTypeID != USERTASK_RESET_EVENT_TYPE.MAX && eventTypeID != USERTASK_RESET_EVENT_TYPE.INVALID_ERROR ) {
							result |= (int)eventTypeID;
						}
					}
					catch {}				
				}
			}

			return	result;
		}



		/// <summary>
		/// Returns null for null or empty input, otherwise a set of ints. Each token is tried in
		/// order as an item ID name, an action target name, a lane name and finally a plain
		/// integer, and the first parser that accepts it decides the value.
		/// </summary>
		public static HashSet<int>								ParseTargetItemIdList( string _strIdItemList ) {
			if( _strIdItemList != null && _strIdItemList.Length > 0 ) {
				HashSet<int>	result = new HashSet<int>();
				string[] itemIDList = _strIdItemList.Split( ITEM_ID_DELIMITER_CHAR_LIST, StringSplitOptions.RemoveEmptyEntries );
				for( int i = 0; i < itemIDList.Length; ++i ) {
					string strItemID = itemIDList[ i ];
					

					//아이템 ID
					try {
						ITEM_PREDEFINED_ID itemID = (ITEM_PREDEFINED_ID)Enum.Parse( typeof( ITEM_PREDEFINED_ID ), strItemID, false );
						result.Add( (int)itemID );
						// Skips the remaining parsers once a token has been recognised.
						continue;
					}
					catch {}


					//Running Acton Target Type ID
					try {
						USERTASK_ACTION_TARGET_TYPE actionTargetTypeID = (USERTASK_ACTION_TARGET_TYPE) Enum.Parse( typeof( USERTASK_ACTION_TARGET_TYPE ), strItemID, false );
						result.Add( (int)actionTargetTypeID );
						continue;
					}
					catch {}


					//Running Lane Type ID
					try {
						USERTASK_RUNNING_LANE_TYPE runningLaneTypeID = (USERTASK_RUNNING_LANE_TYPE)Enum.Parse( typeof( USERTASK_RUNNING_LANE_TYPE ), strItemID, false );
						result.Add( (int)runningLaneTypeID );
						continue;
					}
					catch {}


					//단순 숫자 입력 예외처리
					try{
						result.Add( System.Convert.ToInt32(strItemID) );
						continue;
					}
					catch{}

					// Reached only when no parser accepted the token; the error is logged,
					// Debug.Break pauses the editor, and the token is left out of the result.
					Debug.LogError("Parsing Error : " + strItemID);
					Debug.Break();
				}

				return	result;
			}

			return null;
		}



		//------------------------------------------------------------------------------------------------

		public static UserTaskManager Instance
		{
			get
			{
				if( s_objSingleton == null )
				{
					s_objSingleton = new UserTaskManager();
				}
				return	s_objSingleton;
			}
		}


		//------------------------------------------------------------------------------------------------
		/*!
		\brief	서버에서 데이터를 새로 받았을 때 슬롯 데이터를 제거한다.
		*/
		public void DataClear()
		{
			// A new delegate for the same instance method compares equal to the subscribed one, so
			// this unsubscribes it; dropping the singleton then makes the next Instance call build
			// a fresh object that subscribes again.
			MissionManager.Instance.OnMissionSetComplete -= new MissionManager.OnMissionSetCompleteDelegate( this.OnMissionSetComplete );
			s_objSingleton = null;
		}


		#region event
		public void			OnMissionSetComplete( MissionSet _missionSet ) {
			// A completed mission set lets BREAK_MY_TOP_SCORE count again.
			m_isBreakMyTopScore = false;
		}


		public void			OnStartRunning() {
			m_isRunning			= true;
			m_isBreakMyTopScore	= false;
		}


		public void			OnEndRunning( long _acquiredCoinTotal ) {
			m_isRunning = false;
			// Items still active when the run ends get the same reset as in OnEndUsingRunningItem,
			// then the set is cleared for the next run.
			foreach( int itemID in m_activeItemListInRunning ) {
				ResetProgressByEventType( USERTASK_EVENT_TYPE.USE_ITEM_CONSECUTIVE_MILLISECOND, itemID );
			}
			m_activeItemListInRunning.Clear();

			// Run totals are reported after the item resets: the coin total once as
			// OBTAIN_COIN_EXACTLY, then one COMPLETE_RUN.
			OnProgressEvent( USERTASK_EVENT_TYPE.OBTAIN_COIN_EXACTLY, 0, _acquiredCoinTotal );
			OnProgressEvent( USERTASK_EVENT_TYPE.COMPLETE_RUN, 0, 1 );
		}


		public void			OnEnterLobby() {
			// Only clears the running flag; active items and the top-score flag are left as they
			// are.
			m_isRunning  = false;
		}


		public void			OnStartUsingRunningItem( int _itemID ) {
			// A set, so starting the same item twice keeps a single entry.
			m_activeItemListInRunning.Add( _itemID );
		}


		public void			OnEndUsingRunningItem( int _itemID, bool _isFullDuration ) {			
			m_activeItemListInRunning.Remove( _itemID );
			// Consecutive-use progress is reset whenever use stops; only a full-duration use also
			// counts COMPLETE_USING_ITEM_FULL_DURATION.
			ResetProgressByEventType( USERTASK_EVENT_TYPE.USE_ITEM_CONSECUTIVE_MILLISECOND, _itemID );

			if( _isFullDuration ) {
				OnProgressEvent( USERTASK_EVENT_TYPE.COMPLETE_USING_ITEM_FULL_DURATION, _itemID, 1 );
			}
		}


		public void			OnUsingRunningItemDeltaTime( int _itemID, int _deltaTimeInMilliSec ) {
			// Each call adds the elapsed milliseconds to USE_ITEM_CONSECUTIVE_MILLISECOND
			// progress; that total is reset when the item ends or the run ends.
			OnProgressEvent( USERTASK_EVENT_TYPE.USE_ITEM_CONSECUTIVE_MILLISECOND, _itemID, _deltaTimeInMilliSec );
		}


		public void			OnObtainCoinByVaccumCleaner( int _count ) {
			OnProgressEvent( USERTASK_EVENT_TYPE.OBTAIN_COIN_BY_VACCUM_CLEANER, 0, _count );
		}


		public void			OnBuyItem( int _itemID, long _count ) {
			// A purchase counts as BUY and then, through OnObtainItem, as an obtain.
			OnProgressEvent( USERTASK_EVENT_TYPE.BUY, _itemID, _count );			
			OnObtainItem( _itemID, _count );
		}

		public void OnConsumeCoinForBuying( int nItemID, int nPrice )
		{
		}

		public void			OnObtainItem( int _itemID, long _count ) {
			int resetEventType = 0;
			// Lucky bags are matched as a numeric range, so every item ID whose value lies between
			// PREDEFINED_LUCKY_BAG_SMALL and PREDEFINED_LUCKY_BAG_LARGE counts; coins map to
			// USE_COIN_BUNDLE, and other items send no reset.
			if( _itemID >= (int)ITEM_PREDEFINED_ID.PREDEFINED_LUCKY_BAG_SMALL 
				&& _itemID <= (int)ITEM_PREDEFINED_ID.PREDEFINED_LUCKY_BAG_LARGE ) {
				resetEventType = (int)USERTASK_RESET_EVENT_TYPE.USE_LUCKY_BAG;
			}
			else if( _itemID == (int)ITEM_PREDEFINED_ID.PREDEFINED_COIN ) {
				resetEventType = (int)USERTASK_RESET_EVENT_TYPE.USE_COIN_BUNDLE;
			}

			
			// The reset type is passed along; OnProgressEvent sends it on as a reset event.
			OnProgressEvent( USERTASK_EVENT_TYPE.OBTAIN, _itemID, _count, resetEventType );
			// During a run the obtain is reported twice, as OBTAIN and as OBTAIN_AT_RUNNING, and
			// the reset event is sent after each of them.
			if( m_isRunning ) {
				OnProgressEvent( USERTASK_EVENT_TYPE.OBTAIN_AT_RUNNING, _itemID, _count, resetEventType );
			}
		}


		public void			OnConsumeItem( int _itemID, long _count ) {
			OnProgressEvent( USERTASK_EVENT_TYPE.CONSUME, _itemID, _count );
		}


		public void			OnObtainCostume( int _nCurrentCostumeCount ) {
			OnProgressEvent( USERTASK_EVENT_TYPE.OBTAIN_COSTUME, 0, _nCurrentCostumeCount );
		}


		public void			OnObtainCharacter( int _nCurrentCharacterCount ) {
			OnProgressEvent( USERTASK_EVENT_TYPE.OBTAIN_CHARACTER, 0, _nCurrentCharacterCount );
		}


		public void			OnJump( USERTASK_RUNNING_LANE_TYPE _lane ) {
			// The lane's enum value travels in the item ID slot, matching the lane IDs that
			// ParseTargetItemIdList accepts for targets.
			OnProgressEvent( USERTASK_EVENT_TYPE.JUMP, (int)_lane, 1 );
		}


		public void			OnJumpOver( USERTASK_ACTION_TARGET_TYPE _target ) {
			OnProgressEvent( USERTASK_EVENT_TYPE.JUMP_OVER, (int)_target, 1 );
		}


		public void			OnRoll( USERTASK_RUNNING_LANE_TYPE _lane ) {
			OnProgressEvent( USERTASK_EVENT_TYPE.ROLL, (int)_lane, 1 );
		}


		public void			OnRollUnder( USERTASK_ACTION_TARGET_TYPE _target ) {
			OnProgressEvent( USERTASK_EVENT_TYPE.ROLL_UNDER, (int)_target, 1 );
		}


		public void			OnBump( USERTASK_RUNNING_LANE_TYPE _lane, USERTASK_ACTION_TARGET_TYPE _target ) {
			// A bump reports two events: BUMP keyed by lane and BUMP_INTO keyed by the obstacle
			// target.
			OnProgressEvent( USERTASK_EVENT_TYPE.BUMP, (int)_lane, 1 );
			OnProgressEvent( USERTASK_EVENT_TYPE.BUMP_INTO, (int)_target, 1 );
		}


		public void			OnCompleteDailyMission() {
			OnProgressEvent( USERTASK_EVENT_TYPE.COMPLETE_DAILY_MISSION, 0, 1 );
		}


		public void			OnCompleteSubMission() {
			OnProgressEvent( USERTASK_EVENT_TYPE.COMPLETE_SUB_MISSION, 0, 1 );
		}


		public void			OnBeatFriend() {
			OnProgressEvent( USERTASK_EVENT_TYPE.BEAT_FRIEND, 0, 1 );
		}


		public void			OnBreakMyTopScore() {
			// Only the first call after OnStartRunning or a mission set completion counts.
			if( m_isBreakMyTopScore == false ) {
				m_isBreakMyTopScore = true;
				OnProgressEvent( USERTASK_EVENT_TYPE.BREAK_MY_TOP_SCORE, 0, 1 );
			}
		}

		public void			OnOpenRandomBox() {
			// Uses the random box item ID as target; GetProgressTypeForEvent maps this event to
			// KEEP.
			OnProgressEvent( USERTASK_EVENT_TYPE.OPEN_RANDOMBOX, (int)ITEM_PREDEFINED_ID.PREDEFINED_RANDO_MBOX, 1 );
		}


		public void			OnFacebookPoke() {
			OnProgressEvent( USERTASK_EVENT_TYPE.FACEBOOK_POKE, 0, 1 );
		}


		public void			OnAwardHunter() {
			OnProgressEvent( USERTASK_EVENT_TYPE.AWARD_HUNTER, 0, 1 );
		}


		public void			OnObtainFriendCoin( int _count ) {
			// Reported under the coin item ID; GetProgressTypeForEvent maps this event to
			// MAX_CONSECUTIVE.
			OnProgressEvent( USERTASK_EVENT_TYPE.OBTAIN_FRIEND_COIN, (int)ITEM_PREDEFINED_ID.PREDEFINED_COIN, _count );
		}
		//------------------------------------------------------------------------------------------------
		#endregion event



		#region private
		//------------------------------------------------------------------------------------------------
		// 라이브러리 호출
		//------------------------------------------------------------------------------------------------
		void		OnProgressEvent( USERTASK_EVENT_TYPE _eventType, int _itemID, long _count, int _resetEventType = 0 ) {
			// Missions are updated before achievements, and the reset, if any, follows both.
			MissionManager.Instance.OnProgressEvent( (int)_eventType, _itemID, _count );
			AchievementManager.Instance.OnProgressEvent( (int)_eventType, _itemID, _count );
			// 0 means no reset; any other value is cast back to the reset enum and sent to both
			// managers.
			if( _resetEventType != 0 ) OnResetEvent( (USERTASK_RESET_EVENT_TYPE)_resetEventType );
		}


		void		OnResetEvent( USERTASK_RESET_EVENT_TYPE _resetEventType ) {
			MissionManager.Instance.OnResetEvent( (int)_resetEventType );
			AchievementManager.Instance.OnResetEvent( (int)_resetEventType );
		}


		void		ResetProgressByEventType( USERTASK_EVENT_TYPE _eventType, int _itemID ) {
			MissionManager.Instance.ResetProgressByEventType( (int)_eventType, _itemID );
			AchievementManager.Instance.ResetProgressByEventType( (int)_eventType, _itemID );
		}
		#endregion private
	}
}
