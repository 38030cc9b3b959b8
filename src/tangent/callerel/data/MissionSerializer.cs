/*
 * Keeps the current mission set's progress as one versioned string in a PlayerPrefsString and
 * rebuilds a set from it. Save writes the version, then the set index and three progress values,
 * using -1 for a completed mission. Load splits off the version, and with nothing stored it
 * activates the first set instead.
 */
using UnityEngine;

namespace tangent.callerel.data {
    internal class MissionSerializer {
        #region storage data type
        // version 1
        // {version},{{setIndex},{missionProgress 1},{missionProgress 2},{missionProgress 3}}

        private const int PROGRESS_COUNT_VALUE_FOR_COMPLTET = -1;

        private const string SAVE_TEMPLATE = "{0},{1}";
        #region version 1
        private const int CURRENT_VERSION = 1;
        /// <summary>
        /// With set index 4 and progresses 3, completed and 0, the payload is 4,3,-1,0 and the
        /// stored text is 1,4,3,-1,0.
        /// </summary>
        private const string SAVE_FORMAT_TEMPLATE_VERSION_1 = "{0},{1},{2},{3}";
        #endregion version 1
        #endregion storage data type

        #region defines values
        private PlayerPrefsString m_ppsSaveData = PlayerPrefsString.Create("MissionProgress", string.Empty);
        #endregion defines values

        internal MissionSerializer()
        { }

        internal void Save(MissionSet _currentMissionSet)
        {
            // Writes exactly three missions, matching MissionSet.MISSION_COUNT_PER_SET; a
            // completed mission is stored as -1 rather than as its count.
            var payload = string.Format(SAVE_FORMAT_TEMPLATE_VERSION_1,
                _currentMissionSet.Index,
                _currentMissionSet.MissionList[0].IsComplete ? PROGRESS_COUNT_VALUE_FOR_COMPLTET : _currentMissionSet.MissionList[0].ProgressCount,
                _currentMissionSet.MissionList[1].IsComplete ? PROGRESS_COUNT_VALUE_FOR_COMPLTET : _currentMissionSet.MissionList[1].ProgressCount,
                _currentMissionSet.MissionList[2].IsComplete ? PROGRESS_COUNT_VALUE_FOR_COMPLTET : _currentMissionSet.MissionList[2].ProgressCount);
            m_ppsSaveData.SetValue(string.Format(SAVE_TEMPLATE, CURRENT_VERSION, payload));
        }

        internal MissionSet Load(MissionSet[] _missionSetList)
        {
            MissionSet returnMissionSet = null;

            var savedPayload = m_ppsSaveData.Value;
            if (savedPayload == null || savedPayload.Length == 0)
            {
                // With no saved text the first set is used, and Activate resets its missions to
                // progress 0 and CURRENT.
                returnMissionSet = _missionSetList[0];
                returnMissionSet.Activate();
            }
            else
            {
                // Splits at the first comma only: 1,4,3,-1,0 gives version 1 and payload 4,3,-1,0.
                var versionSeperatorIndex = savedPayload.IndexOf(",");
                var version = System.Convert.ToInt32(savedPayload.Substring(0, versionSeperatorIndex));
                var storedPayload = savedPayload.Substring(versionSeperatorIndex + 1);

                if (version == 1)
                {
                    returnMissionSet = Load_Version_1(storedPayload, _missionSetList);
                }
            }
            return returnMissionSet;
        }

        private MissionSet Load_Version_1(string _savedPayload, MissionSet[] _missionSetList)
        {
            var payloadSpilted = _savedPayload.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            var mainIndex = System.Convert.ToInt32(payloadSpilted[0]);
            var savedMissionProgress = new System.Int64[3] { 0L, 0L, 0L, }; ;
            for (int i = 0; i < 3; ++i)
            {
                savedMissionProgress[i] = System.Convert.ToInt64(payloadSpilted[i + 1]);
            }

            // GetMissionSet reads MissionManager's set list, so this works only after
            // OnDataLoadComplete has stored that list, which it does before calling Load; indexes
            // past the list get a wrapped copy.
            var missionSet = MissionManager.Instance.GetMissionSet(mainIndex);
            var finishedMissionCount = 0;
            for (int i = 0; i < missionSet.MissionList.Length; ++i)
            {
                var mission = missionSet.MissionList[i];
                var loadedMissionState = Mission.STATE_TYPE.CURRENT;

                var missionProgress = savedMissionProgress[i];
                // A -1 marker or any count at or above the goal completes the mission: with
                // CompleteCount 10, a saved 12 becomes 10 and COMPLETED.
                if ((missionProgress == PROGRESS_COUNT_VALUE_FOR_COMPLTET) || (missionProgress >= mission.CompleteCount))
                {
                    missionProgress = mission.CompleteCount;
                    loadedMissionState = Mission.STATE_TYPE.COMPLETED;
                    ++finishedMissionCount;
                }

                mission.UpdateState(missionProgress, loadedMissionState);
            }
            // Recounts completed missions from the states just set, so the set's count matches the
            // loaded progress.
            missionSet.UpdateCompleteCount();

            return missionSet;
        }
    }
}
