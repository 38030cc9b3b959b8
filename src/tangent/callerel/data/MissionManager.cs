using tangent.callerel.item;
using tangent.callerel.ui;
using UnityEngine;


namespace tangent.callerel.data
{
    /// <summary>
    /// It receives a event from the professor and transfers the progress of the mission,
    /// and relays the external reward instruction.
    /// It is made a singleton.
    /// </summary>
    public class MissionManager
    {
        #region singleton
        /// <summary>
        /// Created lazily on first Instance access; no locking, so it is meant for the main thread
        /// only.
        /// </summary>
        private static MissionManager s_objSingleton = null;
        #endregion singleton

        #region Values
        /// <summary>
        /// Writes the current set to PlayerPrefs after each change and restores it when data
        /// loading completes.
        /// </summary>
        private MissionSerializer m_serializer = new MissionSerializer();

        private MissionSet m_currentMissionSet;

        /// <summary> It is a getter for the current day mission set.</summary>
        public MissionSet CurrentMissionSet
        {
            get { return m_currentMissionSet; }
        }

        /// <summary> Get the mission set number.</summary>
        public int CurrentMissionSetNumber
        {
            // Numbering starts at 1: set Index 0 reports 1, and with no set loaded it also reports
            // 1.
            get
            {
                // MissionSet가 null이면 1로 설정
                // 0으로 설정해서 MissionSet.Index + 1과 같을 경우
                // 튜토리얼이 넘어가지 않는 버그가 생김
                if (m_currentMissionSet != null)
                    return m_currentMissionSet.Index + 1;
                else
                    return 1;
            }
        }

        private MissionSet[] m_missionSetList;
        /// <summary>
        /// First index of the repeating part of the set list; indices beyond the list wrap back
        /// into it.
        /// </summary>
        private int m_nMissionSetRoundBaseIndex;
        #endregion Values

        #region Event
        /// <summary> A delegate of the mission progress event.</summary>
        public delegate void OnMissionProgressDelegate(MissionSet _missionSet, Mission _mission, long _progressCount);
        /// <summary> A delegate of the mission complete event.</summary>
        public delegate void OnMissionCompleteDelegate(MissionSet _missionSet, Mission _mission);
        /// <summary> A delegate of the mission set complete event.</summary>
        public delegate void OnMissionSetCompleteDelegate(MissionSet _missionSet);
        /// <summary> A delegate of the new mission event.</summary>
        public delegate void OnNewMissionSetDelegate(MissionSet _missionSet);

        /// <summary> The mission progress event. It is executed whenever the mission progress event occurs.</summary>
        public event OnMissionProgressDelegate OnMissionProgress;
        /// <summary> The mission complete event. It is executed whenever the mission complete event occurs.</summary>
        public event OnMissionCompleteDelegate OnMissionComplete;
        /// <summary> The mission set complete event. It is executed whenever the mission set complete event occurs.</summary>
        public event OnMissionSetCompleteDelegate OnMissionSetComplete;

        /// <summary> The new mission event. It is executed whenever the new mission sets.</summary>
        public event OnNewMissionSetDelegate OnNewMissionSet;

        #endregion Event

        public static MissionManager Instance
        {
            get
            {

                // Not thread safe; two threads reaching this at once could each create an
                // instance.
                if (s_objSingleton == null)
                {
                    s_objSingleton = new MissionManager();
                }
                return s_objSingleton;
            }
        }

        #region Function

        /// <summary> It is a method that proceed the mission by event type and item id.</summary>
        /// <param name="_eventType">event type that progresses the mission.</param>
        /// <param name="_itemID">it is used to determine if a progress mission?</param>
        /// <param name="_count">A variance of the progress value.</param>
        /// <param name="_resetEventType">A type that determines the progress reset event.</param>
        public void OnProgressEvent(int _eventType, int _itemID, long _count, int _resetEventType = 0)
        {
            // Events arriving before OnDataLoadComplete are dropped because no set is loaded yet.
            if (m_currentMissionSet != null)
                m_currentMissionSet.OnProgressEvent(_eventType, _itemID, _count, _resetEventType);
        }

        /// <summary> A method that resets the mission progress value by reset event type.</summary>
        /// <param name="_resetEventType">event type that progress mission event.</param>
        public void OnResetEvent(int _resetEventType)
        {
            // Reset type 0 means no reset, so it is ignored and never sent to the set.
            if (_resetEventType != 0)
                m_currentMissionSet?.OnResetEvent(_resetEventType);
        }

        /// <summary> A method that reset the mission progress value by event type.</summary>
        /// <param name="_eventTypeID">event type that progress mission event.</param>
        /// <param name="_itemID">item id that progress mission event.</param>
        public void ResetProgressByEventType(int _eventTypeID, int _itemID)
        {
            m_currentMissionSet?.ResetProgressByEventType(_eventTypeID, _itemID);
        }

        /// <summary> A method that executes skip the mission.</summary>
        /// <param name="_mission">the mission to skip.</param>
        /// <param name="callBack">called after the mission is skipped by an advertisement.</param>
        public BUY_RESULT_TYPE SkipMission(Mission _mission, System.Action callBack = null)
        {
            
            // Rejects a mission from another set or an already completed one;
            // MissionList[_mission.Index] assumes Index is 0 to 2 and throws otherwise.
            if (m_currentMissionSet == null
                || _mission == null
                || m_currentMissionSet.MissionList[_mission.Index] != _mission
                || _mission.State != Mission.STATE_TYPE.CURRENT)
            {
                return BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT;
            }
            
            int skipPrice = _mission.SkipPrice;
            switch (_mission.eSkipType)
            {
                case Mission.SkipType.COIN:
                    // The skip happens only if the coins were taken; on shortage nothing changes.
                    if(Inventory.Instance.ConsumeItem(ITEM_PREDEFINED_ID.COIN, skipPrice))
                    {
                        m_currentMissionSet.ForceSkipMission(_mission.Index);
                        return BUY_RESULT_TYPE.SUCCESS;
                    }
                    else
                        return BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_COIN;
                case Mission.SkipType.ADS:
                    // Returns at once with WAIT_CALLBACK; the skip happens later in the callback.
                    UIManager.Instance.ShowAdRewardVideo(delegate (bool isSuccess)
                    {
                        if (isSuccess)
                        {
                            m_currentMissionSet.ForceSkipMission(_mission.Index);
                            callBack?.Invoke();
                        }
                    }, true);
                    return BUY_RESULT_TYPE.WAIT_CALLBACK;
                case Mission.SkipType.DIA:
                    // DIA skips cost PEANUT items; a shortage is reported as FAIL_NOT_ENOUGH_KEY.
                    if (Inventory.Instance.ConsumeItem(ITEM_PREDEFINED_ID.PEANUT, skipPrice))
                    {
                        m_currentMissionSet.ForceSkipMission(_mission.Index);
                        return BUY_RESULT_TYPE.SUCCESS;
                    }
                    else
                        return BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_KEY;
            }
            
            return BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT;
        }

        #endregion Function

        #region Internal Function

        /// <summary>
        /// Must run after the mission tables are loaded; the saved progress is applied to the set
        /// list passed in.
        /// </summary>
        internal void OnDataLoadComplete(MissionSet[] _missionSetList, int nMissionSetRoundBaseIndex)
        {
            m_missionSetList = _missionSetList;
            m_nMissionSetRoundBaseIndex = nMissionSetRoundBaseIndex;

            m_currentMissionSet = m_serializer.Load(m_missionSetList);
        }

        internal void HandleMissionProgress(MissionSet _missionSet, Mission _mission, long _progressCount)
        {
            OnMissionProgress?.Invoke(_missionSet, _mission, _progressCount);
        }

        internal void HandleMissionComplete(MissionSet _missionSet, Mission _mission)
        {
            OnMissionComplete?.Invoke(_missionSet, _mission);
            // Also reports the completion to UserTaskManager after the listeners have run.
            UserTaskManager.Instance.OnCompleteSubMission();
        }

        /// <summary>
        /// Order: listeners see the finished set, rewards are added, the next set starts, then
        /// progress is saved so a restart resumes on the new set.
        /// </summary>
        internal void HandleMissionSetComplete(MissionSet _missionSet)
        {
            OnMissionSetComplete?.Invoke(_missionSet);
            
            Inventory.Instance.AddItem(_missionSet.RewardItemID, _missionSet.RewardItemCount);
            Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.PEANUT, _missionSet.RewardKeyCount);
            
            // Moves on by index, which may go past the table and into the repeating part.
            m_currentMissionSet = GetMissionSet(_missionSet.Index + 1);
            m_currentMissionSet.Activate();
            
            Save();

            OnNewMissionSet?.Invoke(m_currentMissionSet);
        }

        /// <summary>
        /// Indices inside the table return the stored set; larger ones reuse the range from the
        /// round base to the end. Example: with 10 sets and a round base of 6, index 12 gives
        /// (12-10)%4=2, a copy of set 8 numbered 12.
        /// </summary>
        public MissionSet GetMissionSet(int nMissionSetIndex)
        {
            MissionSet objMissionSet;

            if (nMissionSetIndex < m_missionSetList.Length)
            {
                objMissionSet = m_missionSetList[nMissionSetIndex];
            }
            else
            {
                int nIndexPastEnd = nMissionSetIndex - m_missionSetList.Length;
                // If the round base equals the list length this is zero and the modulo throws.
                int nRoundLength = m_missionSetList.Length - m_nMissionSetRoundBaseIndex;
                int nSetIndex = nIndexPastEnd % nRoundLength;
                // The copy shares the reference set's Mission objects, so progress on a repeated
                // set also changes the stored one.
                objMissionSet = new MissionSet(m_missionSetList[m_nMissionSetRoundBaseIndex + nSetIndex], nMissionSetIndex);

            }
            return objMissionSet;
        }

        internal void Save()
        {
            if (m_currentMissionSet != null)
                m_serializer.Save(m_currentMissionSet);
        }


        #endregion Internal Function
    }
}
