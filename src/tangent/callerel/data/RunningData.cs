/*
 * Tracks one run's state: score, coins, score multipliers, boosts bought before the run, continue
 * cost and a weekly-event snapshot taken at construction. Score accumulates through AddScore as a
 * fixed-point value scaled by 100, and the multiplier combines a base value with an item factor of
 * 1 or 2. In-run items are kept as per-ID states. Every SetRunningItemState call re-runs a
 * two-pass check against a static table of which items block which, raising an event for each
 * block decision. State moves between RUNNING, PAUSE, DEAD and NOT_IN_GAME only through the public
 * transition methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using tangent.callerel.item;
using tangent.callerel.data;

namespace tangent.callerel.data
{
    public class RunningData
    {
        #region Event
        /// <summary>
        /// Config keys for the number of keys needed to continue: the first value seeds the cost,
        /// and the second is added after each continue.
        /// </summary>
        private const string configKeyContinueFirst = "Game_Countinue_First";
        private const string configKeyContinueMore = "Game_Countinue_More";
        #endregion

        #region Event :: RunningItem Block
        /// <summary>
        /// Maps a blocker item ID to the item IDs it blocks; filled once by the static constructor.
        /// </summary>
        static Dictionary<int, int[]> s_dicBlockRunningItemList;
        public delegate void ON_RUNNINGITEM_BLOCK(int nID, bool bBlocked);
        static public event ON_RUNNINGITEM_BLOCK Event_OnRunningItemBlock;
        #endregion



        //
        // members
        //
        #region members
        public enum State : int
        {
            NOT_IN_GAME = 0,
            RUNNING,
            PAUSE,
            DEAD,
            MAX,
        }

        /// <summary>
        /// Per-item state during a run, with a separate blocked flag that the block check sets and
        /// clears.
        /// </summary>
        public class RunningItemState
        {
            public enum State : int
            {
                INVALID = 0,
                VALID,
                INHIBIT,
                MAX,
            }

            public RunningItemState(State eState)
            {
                m_eState = eState;
                m_bBlock = false;
            }

            State m_eState;
            bool m_bBlock;

            public State CurrentState { get { return m_eState; } }
            public void SetState(State eState)
            {
                m_eState = eState;
            }


            public bool IsBlocked { get { return m_bBlock; } }
            public void SetBlock(bool bBlocked)
            {
                m_bBlock = bBlocked;
            }
        }

        #endregion


        static RunningData()
        {
            s_dicBlockRunningItemList = new Dictionary<int, int[]>();
            {
                // Super jump blocks ride and angel mode; angel mode blocks ride.
                s_dicBlockRunningItemList.Add((int)ITEM_PREDEFINED_ID.USE_SUPER_JUMP, new int[] { (int)ITEM_PREDEFINED_ID.USE_RIDE, (int)ITEM_PREDEFINED_ID.ANGEL_MODE });
                s_dicBlockRunningItemList.Add((int)ITEM_PREDEFINED_ID.ANGEL_MODE, new int[] { (int)ITEM_PREDEFINED_ID.USE_RIDE });
            }
        }

        public RunningData(long lScoreMultiplier, float fScoreDelta = 1f)
        {
            // A new run starts RUNNING, with the item multiplier at 1 and no score or coins.
            ChangeState(State.RUNNING);

            m_lScoreMultiplier_Base = lScoreMultiplier;
            m_nScoreMultiplier_Item = 1;
            m_lAmplifiedScore = 0;

            m_fScoreDelta = fScoreDelta;

            m_lMegaHeadStartCount = 0;
            m_lRideTimeBoosterCount = 0;
            m_bUseRideCooltimeReducer = false;

            m_lCoin = 0;

            // The continue cost starts at the configured first value and grows in Continue.
            m_lKeyForContinue = EtcConfigManager.Instance.GetInteger(configKeyContinueFirst);

            m_nWeeklyEventWeekNumber = WeeklyEventManager.Instance.CurrentWeekNumber_WithExpireCheck;
            m_nWeeklyEventRaiseCount = WeeklyEventManager.Instance.RaiseCount;
            m_bCompleteWeeklyEvent = false;
            // The target starts at the best score so far; TargetScore then follows the current
            // score once it passes it.
            m_lTargetScore = MyInfo.Instance.MyTopScore;
            m_dicRunningItemState = new Dictionary<int, RunningItemState>();
        }

        State m_eState;
        public State CurrentState { get { return m_eState; } }

        long m_lScoreMultiplier_Base;
        public long ScoreMultiplier_Base { get { return m_lScoreMultiplier_Base; } }

        // default 1
        // item on : 2
        int m_nScoreMultiplier_Item;
        /// <summary>
        /// Base times item factor, so a base of 3 with the item on gives 6.
        /// </summary>
        public long ScoreMultiplier { get { return m_lScoreMultiplier_Base * m_nScoreMultiplier_Item; } }

        public bool isGoldPocket { get; set; }

        long m_lAmplifiedScore;
        /// <summary>
        /// The stored value is the score times 100, so integer division drops the fraction here
        /// while it is kept for later additions.
        /// </summary>
        public long Score { get { return (m_lAmplifiedScore / 100); } }


        float m_fScoreDelta;


        long m_lMegaHeadStartCount;
        long m_lRideTimeBoosterCount;
        bool m_bUseRideCooltimeReducer;


        long m_lCoin;
        public long Coin { get { return m_lCoin; } }

        long m_lTargetScore;
        public long TargetScore {  get { return m_lTargetScore < Score ? Score : m_lTargetScore; } }

        /// <summary>
        /// Uses the base multiplier only, so the 2x item does not raise it: 40 coins at base 3 give
        /// 120.
        /// </summary>
        public long CoinScore { get { return Coin *  ScoreMultiplier_Base; } }


        long m_lKeyForContinue;
        public long KeyForContinue { get { return m_lKeyForContinue; } }

        int m_nWeeklyEventWeekNumber;
        public int WeeklyEventWeekNumber { get { return m_nWeeklyEventWeekNumber; } }
        int m_nWeeklyEventRaiseCount;
        public int WeeklyEventRaiseCount { get { return m_nWeeklyEventRaiseCount; } }

        bool m_bCompleteWeeklyEvent;
        public bool IsCompleteWeeklyEvent { get { return m_bCompleteWeeklyEvent; } set { m_bCompleteWeeklyEvent = value; } }

        public float RideTime
        {
            get
            {
                // The base is 30 seconds. N boosters add 5 for the first and 1 for each one after
                // that, so 3 boosters give 30 + 5 + 2 = 37.
                float fBase = 30f, fDelta = 0;

                if (m_lRideTimeBoosterCount > 0)
                    fDelta = 5f + 1.0f * (m_lRideTimeBoosterCount - 1);
                return fBase + fDelta;
            }
        }
        /// <summary>
        /// With the reducer, the cooldown drops from 5 to 1.5.
        /// </summary>
        public float RideCooltime { get { return m_bUseRideCooltimeReducer ? 1.5f : 5f; } }

        // private
        void ChangeState(State eState)
        {
            m_eState = eState;
        }
        public void PauseRunning()
        {
            ChangeState(State.PAUSE);
        }
        public void ResumeRunning()
        {
            ChangeState(State.RUNNING);
        }

        public void TomDead()
        {
            ChangeState(State.DEAD);
        }

        /// <summary>
        /// Each continue returns the run to RUNNING and raises the next continue cost by the
        /// configured increment.
        /// </summary>
        public void Continue()
        {
            ChangeState(State.RUNNING);
            m_lKeyForContinue += EtcConfigManager.Instance.GetInteger(configKeyContinueMore);
        }

        public void CloseGame()
        {
            ChangeState(State.NOT_IN_GAME);
        }




        public void Add_ScoreMultiplierBase( long lValue )
        {
            m_lScoreMultiplier_Base += lValue;
        }

        public void Multiply_ScoreMultiplierBase(int nValue)
        {
            m_lScoreMultiplier_Base *= nValue;
        }

        public void SetScoreMultiplierItem(bool bOn)
        {
            // Only the factors 1 and 2 exist, so calling with true twice still gives 2.
            m_nScoreMultiplier_Item = bOn ? 2 : 1;
        }

        public void AddMegaHeadStart( long lCount )
        {
            m_lMegaHeadStartCount += lCount;
        }
        public float GetMegaHeadStartDuration()
        {
            // No head starts give 0, one gives the configured base, and each extra adds the
            // configured delta, so 3 give base + 2 × delta.
            var fBase = 0f;
            if (m_lMegaHeadStartCount > 0)
                fBase = EtcConfigManager.Instance.GetFloat("MegaHeadStartDuration_Base");
            var fDelta = 0f;
            if (m_lMegaHeadStartCount > 1)
                fDelta = (m_lMegaHeadStartCount - 1) * EtcConfigManager.Instance.GetFloat("MegaHeadStartDuration_Delta");
            return fBase + fDelta;
        }

        public void AddRideTimeBooster( long lCount)
        {
            m_lRideTimeBoosterCount += lCount;
        }

        public void UseRideCooltimeReducer()
        {
            m_bUseRideCooltimeReducer = true;
        }

        public void AddScore(float fDeltaDistance)
        {
            // With a score delta of 1, multiplier 6 and distance 0.25, this adds 150, which is one
            // point. The cast to long drops anything below a hundredth of a point.
            m_lAmplifiedScore += (long)((this.m_fScoreDelta * this.ScoreMultiplier) * fDeltaDistance * 100);
        }

        public void AddCoin(long lAdd = 1)
        {
            m_lCoin += lAdd;
        }
        
        public void SetRunningItemState(int nID, RunningItemState.State eState)
        {
            // An existing state object is updated in place, so any reference taken from
            // GetRunningItem sees the change and the object keeps its block flag.
            if (m_dicRunningItemState.ContainsKey(nID))
                m_dicRunningItemState[nID].SetState(eState);
            else
                m_dicRunningItemState.Add(nID, new RunningItemState(eState));

            // Blocks are re-evaluated on every state change, for all tracked blockers.
            CheckBlockRunningItem();
        }
        public RunningItemState GetRunningItem(int nID)
        {
            RunningItemState objReturn = null;
            if (m_dicRunningItemState.ContainsKey(nID))
            {
                objReturn = m_dicRunningItemState[nID];
            }
            return objReturn;
        }
        /// <summary>
        /// Untracked IDs read as INVALID.
        /// </summary>
        public RunningItemState.State GetRunningItemState(int nID)
        {
            var runningItem = GetRunningItem(nID);
            if (runningItem != null)
                return runningItem.CurrentState;
            return RunningItemState.State.INVALID;
        }

        public bool CanRide()
        {
            // Riding needs angel mode untracked or INVALID and super jump INVALID; any VALID or
            // INHIBIT state of either forbids it.
            bool bBlockedByAngelMode = (GetRunningItemState((int)ITEM_PREDEFINED_ID.ANGEL_MODE) != RunningItemState.State.INVALID) ? true : false;
            var stateUseSuperJump = GetRunningItemState((int)ITEM_PREDEFINED_ID.USE_SUPER_JUMP);
            return bBlockedByAngelMode == false && stateUseSuperJump == RunningItemState.State.INVALID;
        }

        Dictionary<int, RunningItemState> m_dicRunningItemState;

        public void CheckBlockRunningItem()
        {
            // Unblocking runs before blocking. If a tracked ride is cleared by an INVALID angel
            // mode but super jump is VALID, the second pass leaves ride blocked.
            CheckBlockRunningItem_Unblocking();
            CheckBlockRunningItem_Blocking();
        }

        void CheckBlockRunningItem_Unblocking()
        {
            _CheckBlockRunningItem(false);
        }
        void CheckBlockRunningItem_Blocking()
        {
            _CheckBlockRunningItem(true);
        }

        void _CheckBlockRunningItem(bool bBlocking)
        {
            // Only block flags on stored objects change during the loop, never the dictionary
            // itself, so enumerating Keys stays valid.
            foreach (int blockerId in m_dicRunningItemState.Keys)
            {
                int[] blockedList = null;
                if (s_dicBlockRunningItemList.TryGetValue(blockerId, out blockedList))
                {
                    RunningItemState.State state = m_dicRunningItemState[blockerId].CurrentState;
                    foreach (int blockedItemId in blockedList)
                    {
                        BlockRunningItem(blockerId, state, blockedItemId, bBlocking);
                    }
                }
            }
        }
        void BlockRunningItem( int nBlockerID, RunningItemState.State eBlockerState, int nBlockedID, bool bBlocking )
        {
            RunningItemState objBlockedRunningItemState = null;
            // Blocked items that are untracked or INVALID are left alone, so their flag keeps its
            // last value.
            if (m_dicRunningItemState.TryGetValue(nBlockedID, out objBlockedRunningItemState) == false)
                return;

            if (objBlockedRunningItemState.CurrentState == RunningItemState.State.INVALID)
                return;


            // Angel mode blocks or unblocks ride only while the current vehicle has the SuperJump
            // active skill.
            if (nBlockerID == (int)ITEM_PREDEFINED_ID.ANGEL_MODE &&
                nBlockedID == (int)ITEM_PREDEFINED_ID.USE_RIDE &&
                MyInfo.Instance.CurrentVehicleState.ActiveSkillList.Contains(VehicleSkillType.SuperJump) == false)
                return;

            bool bRealBlockState;
            // INVALID or INHIBIT blockers clear the flag, but only in the unblocking pass; VALID
            // blockers set it, but only in the blocking pass; other states do nothing.
            switch (eBlockerState)
            {
                case RunningItemState.State.INVALID:
                case RunningItemState.State.INHIBIT:
                    if (bBlocking == true)
                        return;
                    bRealBlockState = false;
                    break;

                case RunningItemState.State.VALID:
                    if (bBlocking == false)
                        return;
                    bRealBlockState = true;
                    break;
                default:
                    return;
            }

            objBlockedRunningItemState.SetBlock(bRealBlockState);
            // Raised for each applied decision, even when the flag already had that value.
            if(Event_OnRunningItemBlock != null)
                Event_OnRunningItemBlock(nBlockedID, bRealBlockState);
        }
    }
}
