/*
 * Tracks one run through a RunningData object that NewGame creates, forwarding score, coin, ride
 * and timed-item changes to it and raising static events so other code can react. Inventory
 * consume/add events and weekly-event completion reach this class through handlers hooked up in
 * the constructor. The inventory handlers and TryRide check for a missing run, but most other run
 * methods use m_objRunningData directly, so NewGame has to come first. FinishGame stores the
 * top-score result, credits the run's coins to the inventory and raises the finish event.
 * DataClear unhooks everything and drops the singleton.
 */
using System.Collections.Generic;

using UnityEngine;


using tangent.callerel.item;
using tangent.callerel.resource;
using tangent.callerel.constant;

namespace tangent.callerel.data
{
    public class GameDataManager
    {
        public delegate void ON_CHANGE_COIN();
        public delegate void ON_CHANGE_SCORE();
        public delegate void ON_CHANGE_HIGH_SCORE();
        public delegate void ON_CHANGE_SCORE_MULTIPLIER();
        /// <summary>
        /// Receives the item ID and its duration from the per-game duration table so a listener can
        /// draw a countdown gauge.
        /// </summary>
        public delegate void ON_OBTAIN_RUNNINGITEM_NEED_TIMEOUT_GAUGE(int nID, float fDuration);
        public delegate void ON_CANCEL_RUNNINGITEM(int nID);
        public delegate void ON_FINISH_RUNNING();

        public static event ON_CHANGE_COIN OnChangeCoin;
        public static event ON_CHANGE_SCORE OnChangeScore;
        public static event ON_CHANGE_HIGH_SCORE OnChangeHighScore;
        public static event ON_CHANGE_SCORE_MULTIPLIER OnChangeScoreMultiplier;
        public static event ON_OBTAIN_RUNNINGITEM_NEED_TIMEOUT_GAUGE OnObtainRunningItem_NeedTimeoutGauge;
        public static event ON_CANCEL_RUNNINGITEM OnCancelRunningItem;
        public static event ON_FINISH_RUNNING Event_OnFinishRunning;

        private static GameDataManager s_objSingleton;

        private RunningData m_objRunningData;
        private bool m_bNewTopScore;

        private InstantItemDurationData[] m_aInstantItemDurationData;
        /// <summary>
        /// Maps each instant item ID to its duration for the current game; NewGame rebuilds it.
        /// </summary>
        private Dictionary<int, float> m_dicInstantItemDuration;

        /// <summary>
        /// Listeners are registered once, when the singleton is first created; DataClear removes them
        /// and drops the singleton, so the next Instance access registers them again on a fresh object.
        /// </summary>
        private GameDataManager()
        {
            Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_MEGA_HEAD_START, OnUseMegaHeadStart);
            Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_2X_OBTAIN_START, OnUse2XObtainStart);
            Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_RIDE_TIME_BOOSTER, OnUseRideTimeBooster);
            Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_RIDE_COOLTIME_REDUCER, OnUseRideCooltimeReducer);
            Inventory.Instance.EventManager.AddListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE, OnAdd_ScoreMultiplier_Base);

            // 주간미션 달성시 호출되는 콜백 지정
            WeeklyEventManager.Instance.OnWeeklyEventComplete += OnComplete_WeeklyEvent;
        }

        public static GameDataManager Instance
        {
            get
            {
                if (s_objSingleton == null)
                {
                    s_objSingleton = new GameDataManager();
                }
                return s_objSingleton;
            }
        }

        public RunningData RunningData
        {
            get
            {
                return m_objRunningData;
            }
        }

        public bool NewTopScore
        {
            get
            {
                return m_bNewTopScore;
            }
        }

        /// <summary>
        /// The static event fields are nulled so subscribers of the dropped instance do not carry
        /// over, and the new instance starts with no RunningData until NewGame is called.
        /// </summary>
        public void DataClear()
        {
            OnChangeCoin = null;
            OnChangeScore = null;
            OnChangeScoreMultiplier = null;
            OnObtainRunningItem_NeedTimeoutGauge = null;
            OnCancelRunningItem = null;
            Event_OnFinishRunning = null;
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_MEGA_HEAD_START, OnUseMegaHeadStart);
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_2X_OBTAIN_START, OnUse2XObtainStart);
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_RIDE_TIME_BOOSTER, OnUseRideTimeBooster);
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_RIDE_COOLTIME_REDUCER, OnUseRideCooltimeReducer);
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE, OnAdd_ScoreMultiplier_Base);
            WeeklyEventManager.Instance.OnWeeklyEventComplete -= OnComplete_WeeklyEvent;

            s_objSingleton = null;
        }

        /// <summary>
        /// Starts a fresh run, clears the new-top-score flag and recomputes item durations from
        /// current upgrade levels.
        /// </summary>
        public void NewGame()
        {
            // The multiplier base comes from how many S_MULTIPLY_SCORE items the inventory holds
            // at the start of the run.
            m_objRunningData = new RunningData
            (
                Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE)
                , 1 //NOTE: 점수 배율이 되는 아이템(ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE)의 기본 부스터를 설정함 
            );
            m_bNewTopScore = false;
            // Rebuilt every game so upgrades bought between runs change the durations of the next
            // run.
            GenerateInstantItemDurationData();
        }

        private void GenerateInstantItemDurationData()
        {
            m_dicInstantItemDuration = new Dictionary<int, float>();
            // The i-th instant item is paired with the i-th upgrade item by sharing the offset i:
            // if instant IDs started at 100 and upgrade IDs at 200, i = 2 would look up item 102's
            // duration using the count of item 202.
            for (int i = 0; i < Item.GetInstantItemCount(); ++i)
            {
                int nInstantItemID = i + Item.GetInstantItemStartIndex();
                int nUpgradeItemID = i + Item.GetUpgradeItemStartIndex();
                Item objUpgradeItem = Inventory.Instance.GetItem(nUpgradeItemID);
                // The upgrade item's count serves as the upgrade level; when no CSV row matches
                // it, GetDuration logs an error and returns 0.
                float fDuration = InstantItemDurationDataManager.Instance.GetDuration(nInstantItemID, objUpgradeItem.Count);
                m_dicInstantItemDuration.Add(nInstantItemID, fDuration);
            }
        }

        public float GetInstantItemDuration(int nID)
        {
            // Valid only after NewGame; an ID outside the instant item range throws
            // KeyNotFoundException.
            return m_dicInstantItemDuration[nID];
        }

        public void PauseRunning()
        {
            m_objRunningData.PauseRunning();
        }

        public void ResumeRunning()
        {
            m_objRunningData.ResumeRunning();
        }

        /// <summary>
        /// Raises OnChangeScore after every increment, and notifies UserTaskManager on each call
        /// where the score is above the stored top score, not just the first time it passes it.
        /// </summary>
        public void AddRunningScore(float fDeltaDistance)
        {
            m_objRunningData.AddScore(fDeltaDistance);

            if (OnChangeScore != null) OnChangeScore();

            if (m_objRunningData.Score > MyInfo.Instance.MyTopScore)
            {
                UserTaskManager.Instance.OnBreakMyTopScore();
            }
        }

        private void DispatchEvent_ChangeScoreMultiplier()
        {
            if (OnChangeScoreMultiplier != null) OnChangeScoreMultiplier();
        }

        /// <summary>
        /// Each handler below checks for a run first, because inventory events can fire between
        /// games when no RunningData exists.
        /// </summary>
        public void OnAdd_ScoreMultiplier_Base(Item objItem, long lAdded)
        {
            if (m_objRunningData != null)
            {
                m_objRunningData.Add_ScoreMultiplierBase(lAdded);
                DispatchEvent_ChangeScoreMultiplier();
            }
        }

        public void OnUseMegaHeadStart(Item objItem, long lUseCount)
        {
            if (m_objRunningData != null)
            {
                m_objRunningData.AddMegaHeadStart(lUseCount);
            }
        }

        public float GetMegaHeadStartDuration()
        {
            return m_objRunningData.GetMegaHeadStartDuration();
        }

        public void OnUse2XObtainStart(Item objItem, long lUseCount)
        {
            if (m_objRunningData != null)
            {
                // Doubles the multiplier base once per event, whatever lUseCount is.
                m_objRunningData.Multiply_ScoreMultiplierBase(2);
                DispatchEvent_ChangeScoreMultiplier();
            }
        }

        public void OnUseRideTimeBooster(Item objItem, long lUseCount)
        {
            if (m_objRunningData != null)
            {
                m_objRunningData.AddRideTimeBooster(lUseCount);
            }
        }

        public void OnUseRideCooltimeReducer(Item objItem, long lUseCount)
        {
            if (m_objRunningData != null)
            {
                m_objRunningData.UseRideCooltimeReducer();
            }
        }

	    /// <summary>
	    /// With a COIN_2X_OBTAIN item in the inventory the amount is doubled before anything else
	    /// sees it. For example, AddSpecialCoin(1) passes COIN_COUNT_PER_SPECIAL_COIN, and the run,
	    /// the achievement counter and the vacuum-cleaner task all receive twice that.
	    /// </summary>
	    public void AddCoin(int nAddCoin = 1)
	    {
	        if (Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.COIN_2X_OBTAIN) > 0)
	        {
	            nAddCoin *= 2;
	        }

            // 플레이 타임 코인 추가
            m_objRunningData.AddCoin(nAddCoin);

            // 코인 수집 업적 처리
            UserTaskManager.Instance.OnObtainItem((int)ITEM_PREDEFINED_ID.COIN, nAddCoin);

            // Coins are credited to the vacuum-cleaner task only while that running item is VALID.
            if (m_objRunningData.GetRunningItemState((int)ITEM_PREDEFINED_ID.T_VACCUM_CLEANER) == RunningData.RunningItemState.State.VALID)
            {
                UserTaskManager.Instance.OnObtainCoinByVaccumCleaner(nAddCoin);
            }

            // 화면에 표시하기 위해 코인 상태 변경 이벤트 전송
            if (OnChangeCoin != null) OnChangeCoin();
        }

        public void AddGoldPocketCoin(int nAddGoldPocketCoin)
        {
            AddCoin(nAddGoldPocketCoin);
        }

        public void AddSpecialCoin(int nAddSpecialCoin = 1)
        {
            AddCoin(nAddSpecialCoin * GameConstant.COIN_COUNT_PER_SPECIAL_COIN);
        }

        /// <summary>
        /// Riding needs a RUNNING state and CanRide to agree before a T_USE_RIDE item is consumed.
        /// T_USER_RIDE is set VALID only when the consume succeeds, and CheckBlockRunningItem then
        /// runs against that new state.
        /// </summary>
        public bool TryRide()
        {
            if (m_objRunningData == null
                || m_objRunningData.CurrentState != RunningData.State.RUNNING
            )
            {
                return false;
            }

            bool bResult = m_objRunningData.CanRide();
            if (bResult == true)
            {
                bResult = Inventory.Instance.ConsumeItem(ITEM_PREDEFINED_ID.T_USE_RIDE);
                if (bResult == true)
                {
                    m_objRunningData.SetRunningItemState((int)ITEM_PREDEFINED_ID.T_USER_RIDE, RunningData.RunningItemState.State.VALID);
                    m_objRunningData.CheckBlockRunningItem();
                }
            }

            return bResult;
        }

        /// <summary>
        /// 즉시 실행 아이템 발동
        /// </summary>
        /// <param name="nID"></param>
        public void ObtainRunningItem(int nID)
        {
            // Sets the state first, so listeners of the multiplier event already see the item as
            // valid.
            m_objRunningData.SetRunningItemState(nID, RunningData.RunningItemState.State.VALID);
            if (nID == (int)ITEM_PREDEFINED_ID.T_SCORE_MULTIPLY_INSTANT)
            {
                m_objRunningData.SetScoreMultiplierItem(true);
                DispatchEvent_ChangeScoreMultiplier();
            }
            // The duration lookup happens only when a listener exists, and an ID missing from the
            // duration table throws at that point.
            if (OnObtainRunningItem_NeedTimeoutGauge != null)
                OnObtainRunningItem_NeedTimeoutGauge(nID, m_dicInstantItemDuration[nID]);
        }

        /// <summary>
        /// 즉시 실행 아이템 유효성 확인
        /// </summary>
        /// <param name="nID"></param>
        public void ExpireRunningItem(int nID)
        {
            // Unlike CancelRunningItem, expiry also turns the instant score multiplier off and
            // announces the change.
            InvalidateRunningItem(nID);
            if (nID == (int)ITEM_PREDEFINED_ID.T_SCORE_MULTIPLY_INSTANT)
            {
                m_objRunningData.SetScoreMultiplierItem(false);
                DispatchEvent_ChangeScoreMultiplier();
            }
        }

        /// <summary>
        /// 시간 연장 아이템 끝났을 경우
        /// </summary>
        /// <param name="nID"></param>
        public void FinishInhibitItem(int nID)
        {
            // Second step for T_USER_RIDE, which InvalidateRunningItem leaves in INHIBIT.
            m_objRunningData.SetRunningItemState(nID, RunningData.RunningItemState.State.INVALID);
        }

        /// <summary>
        /// 즉시 실행 아이템 취소되었을 경우 호출
        /// </summary>
        /// <param name="nID"></param>
        public void CancelRunningItem(int nID)
        {
            // Leaves the score-multiplier flag as it is and only tells listeners about the
            // cancellation.
            InvalidateRunningItem(nID);
            if (OnCancelRunningItem != null)
            {
                OnCancelRunningItem(nID);
            }
        }

        /// <summary>
        /// 즉시 실행 아이템의 유효성 확인 시 호출
        /// </summary>
        /// <param name="nID"></param>
        private void InvalidateRunningItem(int nID)
        {
            // T_USER_RIDE goes to INHIBIT instead of INVALID, and FinishInhibitItem later moves it
            // on to INVALID.
            if (nID == (int)ITEM_PREDEFINED_ID.T_USER_RIDE)
            // 토탈라이드는 시간이 만료되더라도 라이드 모드는 유지된다.
            {
                m_objRunningData.SetRunningItemState(nID, RunningData.RunningItemState.State.INHIBIT);
            }
            else
            {
                m_objRunningData.SetRunningItemState(nID, RunningData.RunningItemState.State.INVALID);
            }
        }

        public bool RunningItemValidity(int nID)
        {
            // Returns false when no state exists for the ID, when the state is not VALID, or when
            // the item is blocked.
            bool bIsValid = false;

            RunningData.RunningItemState state = m_objRunningData.GetRunningItem(nID);
            if (state != null && state.CurrentState == RunningData.RunningItemState.State.VALID && state.IsBlocked == false)
            {
                bIsValid = true;
            }
            return bIsValid;
        }

        public RunningData.RunningItemState GetRunningItemState(int nID)
        {
            return m_objRunningData.GetRunningItem(nID);
        }

        /// <summary>
        /// A weekly event item can be generated only while the event is not done and the week
        /// stored with the run matches the current real-time week. A run started just before the
        /// week changes stops producing the item once the week rolls over.
        /// </summary>
        public bool CanGenerateWeeklyEventItem()
        {
            // 달성여부
            bool bNotDone = WeeklyEventManager.Instance.IsDone == true ? false : true;
            
            // 같은주기에 생성된 것인지 확인
            bool bSameWeek = WeeklyEventManager.Instance.CurrentWeekNumber_Realtime == m_objRunningData.WeeklyEventWeekNumber ? true : false;
            
            // 미달성 + 같은 주기
            return bNotDone && bSameWeek;
        }

        //NOTE: 주간미션 달성시 호출되는 콜백. WeeklyEventManager에서 호출됨
        public void OnComplete_WeeklyEvent()
        {
            // Called from WeeklyEventManager, and it uses the RunningData directly.
            m_objRunningData.IsCompleteWeeklyEvent = true;
        }

        /// <summary>
        /// 캐릭터 사망
        /// </summary>
        public void TomDead()
        {
            m_objRunningData.TomDead();
        }

        /// <summary>
        /// 달리기 종료
        /// </summary>
        public void FinishGame()
        {
            //  마이스코어 넣는다.
            m_bNewTopScore = MyInfo.Instance.SetMyTopScore(ResultScore);

            // Coins collected during the run reach the inventory only here, when the run finishes.
            Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, m_objRunningData.Coin);
            SharedData.Instance.gamePlayCount++;

            Debug.Log(ResultScore + "========555555");
            if (Event_OnFinishRunning != null)
            {
                Event_OnFinishRunning();
            }
        }

        public long ResultScore
        {
            get
            {
                return m_objRunningData.Score + m_objRunningData.CoinScore;
            }
        }

        public bool ContinueRunning()
        {
            // The number of PEANUT items consumed comes from the run, and the method returns true
            // whatever ConsumeItem reports.
            Inventory.Instance.ConsumeItem(ITEM_PREDEFINED_ID.PEANUT, m_objRunningData.KeyForContinue);
            m_objRunningData.Continue();
            return true;
        }

        /// <summary>
        /// 게임을 종료한다.(코인 적립)
        /// </summary>
        public void CloseGame()
        {
            m_objRunningData.CloseGame();
        }
    }
}
