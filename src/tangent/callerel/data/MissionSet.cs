using System;
using UnityEngine;
using tangent.callerel.item;

namespace tangent.callerel.data {
    /// <summary> It is a class of the mission set at the tomline.</summary>
    /// <remarks>
    /// Mission set consists of three types of missions with different targets and goals.
    /// </remarks>
    public class MissionSet {
        #region Constant Block
        /// <summary> It is the number of missions per set.</summary>
        public const int MISSION_COUNT_PER_SET = 3;

        #endregion
        #region Defines Values
        /// <summary>
        /// Readonly after construction; repeated sets get a new index but keep the reference set's
        /// rewards.
        /// </summary>
        private readonly int m_index;
        private readonly int m_rewardItemID;
        private readonly int m_rewardItemCount;
        private readonly long m_rewardKeyCount;
        private int m_completeCount = 0;
        private Mission[] m_missionList = new Mission[MISSION_COUNT_PER_SET];

        #endregion Defines Values

        /// <summary> creator.</summary>
        /// <param name="_data">mission value list.</param> 
        /// <param name="_missionList">mission list.</param>
        internal MissionSet(MissionSetData _data, Mission[] _missionList) {
            m_index = _data.SetIndex;
            // The CSV holds the reward item as text and it is converted to a numeric item ID here.
            m_rewardItemID = ItemDataCSV.ConvertItemId(_data.RewardItemID);
            m_rewardItemCount = _data.RewardItemCount;
            m_rewardKeyCount = _data.RewardKeyCount;
            m_missionList = _missionList;
        }

        /// <summary> Creator.</summary>
        public MissionSet(MissionSet objReferenceMissionSet, int nMissionSetIndex)
        {
            m_index = nMissionSetIndex;
            m_rewardItemID = objReferenceMissionSet.RewardItemID;
            m_rewardItemCount = objReferenceMissionSet.RewardItemCount;
            m_rewardKeyCount = objReferenceMissionSet.RewardKeyCount;
            m_missionList = objReferenceMissionSet.MissionList;
        }

        /// <summary> A getter for a index of the mission set.</summary>
        public int Index
        {
            get { return m_index; }
        }
        /// <summary> A getter for a reward item id of the mission set.</summary>
        public int RewardItemID
        {
            get { return m_rewardItemID; }
        }
        /// <summary> A getter for a reward item count of the mission set.</summary>
        public int RewardItemCount
        {
            get { return m_rewardItemCount; }
        }
        /// <summary> A getter for a count of the mission set.</summary>
        public int Count
        {
            get { return MISSION_COUNT_PER_SET; }
        }
        /// <summary> A getter for a complete count of the mission set.</summary>
        public int CompleteCount
        {
            get { return m_completeCount; }
        }

        /// <summary> A getter for a mission list of the mission set.</summary>
        public Mission[] MissionList
        {
            get { return m_missionList; }
        }
        /// <summary> A getter for the result item count of the mission set.</summary>
        /// <remarks>
        ///  If mission can get same kinds item, this method returns items sum.
        /// </remarks>
        public long RewardResultCount
        {
            get
            {
                // The player's current count of the reward item plus what this set gives.
                return Inventory.Instance.GetItemCount(m_rewardItemID) + m_rewardItemCount;
            }
        }
        /// <summary> A getter for a reward key count of the mission set.</summary>
        public long RewardKeyCount
        {
            get { return m_rewardKeyCount; }
        }
        #region Function Block
        /// <summary>
        /// Rebuilds m_completeCount from mission states; used after loading saved progress.
        /// </summary>
        internal void UpdateCompleteCount() {
            m_completeCount = 0;
            for (int i = 0; i < MISSION_COUNT_PER_SET; ++i) {
                if (m_missionList[i].State == Mission.STATE_TYPE.COMPLETED) {
                    ++m_completeCount;
                }
            }
        }

        /// <summary>
        /// Puts every mission back to zero progress and CURRENT, so reused Mission objects from a
        /// repeated set start fresh.
        /// </summary>
        internal void Activate() {
            m_completeCount = 0;
            for (int i = 0; i < MISSION_COUNT_PER_SET; ++i) {
                m_missionList[i].UpdateState(0L, Mission.STATE_TYPE.CURRENT);
            }
        }

        /// <summary>
        /// Does nothing unless the mission is CURRENT, so repeated calls cannot count a skip twice.
        /// </summary>
        internal void ForceSkipMission(int _index) {
            var mission = m_missionList[_index];

            if (mission.State == Mission.STATE_TYPE.CURRENT) {
                long variance = mission.CompleteCount - mission.ProgressCount;
                mission.UpdateState(mission.CompleteCount, Mission.STATE_TYPE.COMPLETED);
                MissionManager.Instance.HandleMissionProgress(this, mission, variance);
                MissionManager.Instance.HandleMissionComplete(this, mission);
                ++m_completeCount;
                // The last completed mission finishes the set, which saves and moves on; otherwise
                // only progress is saved.
                if (Count == CompleteCount) {
                    MissionManager.Instance.HandleMissionSetComplete(this);
                }
                else {
                    MissionManager.Instance.Save();
                }
            }
        }

        internal void OnProgressEvent(int _eventType, int _itemID, long _count, int _resetEventType = 0) {
            bool isProgressed = false;
            for (int i = 0; i < MISSION_COUNT_PER_SET; ++i) {
                // Completed missions get no further progress events.
                if (m_missionList[i].State == Mission.STATE_TYPE.CURRENT) {
                    long variance = m_missionList[i].OnProgressEvent(_eventType, _itemID, _count, _resetEventType);
                    if (variance != 0L) {
                        isProgressed = true;
                        MissionManager.Instance.HandleMissionProgress(this, m_missionList[i], variance);
                        if (m_missionList[i].State == Mission.STATE_TYPE.COMPLETED) {
                            MissionManager.Instance.HandleMissionComplete(this, m_missionList[i]);
                            // Counted here so the set-complete check below sees every mission
                            // finished in this event.
                            ++m_completeCount;
                        }
                    }
                }
            }

            // Saves or finishes the set only when some mission changed, so unrelated events cause
            // no writes.
            if (isProgressed) {
                if (Count == CompleteCount) {
                    MissionManager.Instance.HandleMissionSetComplete(this);
                }
                else {
                    MissionManager.Instance.Save();
                }
            }
        }
        
        internal void OnResetEvent( int _resetEventType) {
            
            bool isProgressed = false;
            for (int i = 0; i < MISSION_COUNT_PER_SET; ++i) {
                // Unlike progress, resets reach every mission whatever its state; the mission
                // decides whether it changes.
                long variance = m_missionList[i].OnResetEvent(_resetEventType);
                if (variance != 0L) {
                    isProgressed = true;
                    MissionManager.Instance.HandleMissionProgress(this, m_missionList[i], variance);
                }
            }
            
            if (isProgressed) {
                // 리셋 이벤트는 즉시 Save.
                MissionManager.Instance.Save();
            }
        }

        internal void ResetProgressByEventType(int _eventTypeID, int _itemID) {
            bool isProgressed = false;
            for (int i = 0; i < MISSION_COUNT_PER_SET; ++i) {
                long variance = m_missionList[i].ResetProgressByEventType(_eventTypeID, _itemID);
                if (variance != 0L) {
                    isProgressed = true;
                    MissionManager.Instance.HandleMissionProgress(this, m_missionList[i], variance);
                }
            }

            if (isProgressed) {
                // 리셋 이벤트는 즉시 Save. ( 플레이 도중 게임이강제 종료 된다면 이벤트에 대한 조건 충족분의 상실을 방지한다. )
                MissionManager.Instance.Save();
            }
        }
        #endregion Function Block
    }
}
