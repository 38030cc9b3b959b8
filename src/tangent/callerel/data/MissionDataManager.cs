/*
 * Assembles mission sets from three loaded tables: set rows, mission rows and per-language display
 * strings. Each setter stores its list and then tries a rebuild. The rebuild runs only once all
 * three lists are present, so the setters can be called in any order. It turns mission rows into
 * Mission objects grouped by set, places each set and mission at its own index, and attaches
 * localized text. It then hands the result to MissionManager and drops the singleton.
 */
using System;
using System.Collections.Generic;

namespace tangent.callerel.data
{
    public class MissionDataManager
    {
        private static MissionDataManager s_objSingleton;
        public static MissionDataManager Instance
        {
            get
            {
                if (MissionDataManager.s_objSingleton == null)
                {
                    s_objSingleton = new MissionDataManager();
                }
                return MissionDataManager.s_objSingleton;
            }
        }
        private List<MissionSetData> m_missionSetDataList;
        private List<MissionData> m_missionDataList;
        private List<DisplayStringCSV> m_missionStringDataList;

        public void SetMissionSetData(List<MissionSetData> _missionSetDataList)
        {
            m_missionSetDataList = _missionSetDataList;
            BuildMissionSetList();
        }
        public void SetMissionData(List<MissionData> _missionDataList)
        {
            m_missionDataList = _missionDataList;
            BuildMissionSetList();
        }
        public void SetMissionStringData(List<DisplayStringCSV> _missionStringDataList)
        {
            m_missionStringDataList = _missionStringDataList;
            BuildMissionSetList();
        }

        /// <summary>
        /// Returns early until all three lists are set, so the setter call that completes the trio
        /// triggers the build. SetIndex values must lie in 0 to set count minus 1, and mission
        /// Index values must run 0 to n-1 within each set with no gaps, since both index fixed-size
        /// arrays.
        /// </summary>
        private void BuildMissionSetList()
        {
            if (m_missionSetDataList == null || m_missionDataList == null || m_missionStringDataList == null)
            {
                return;
            }

            List<List<Mission>> missionSetList = new List<List<Mission>>();
            for (int idx = 0; idx < m_missionSetDataList.Count; ++idx)
            {
                missionSetList.Add(new List<Mission>());
            }

            foreach (var data in m_missionDataList)
            {
                // Enum.Parse throws on any EventType or SkipType text that is not a member name,
                // which aborts the whole build.
                var eventType = (USERTASK_EVENT_TYPE)Enum.Parse(typeof(USERTASK_EVENT_TYPE), data.EventType);
                var skipType = (Mission.SkipType)Enum.Parse(typeof(Mission.SkipType), data.SkipType);

                Mission mission = new Mission(data.Index
                                            , data.CompleteCount
                                            , (int)eventType
                                            , UserTaskManager.ParseTargetItemIdList(data.TargetItemIDList)
                                            , UserTaskManager.GetProgressTypeForEvent((int)eventType)
                                            , UserTaskManager.GetResetEventTypeIDList(data.ResetEventType)
                                            , data.SkipPrice
                                            , skipType);

                // Groups by SetIndex; a mission whose SetIndex has no matching set row throws
                // ArgumentOutOfRangeException.
                missionSetList[data.SetIndex].Add(mission);
            }

            MissionSet[] missionSetArray = new MissionSet[m_missionSetDataList.Count];

            int endlessRoundMissionSetIndex = -1;
            foreach(var data in m_missionSetDataList)
            {
                List<Mission> missionList = missionSetList[data.SetIndex];
                Mission[] missionArray = new Mission[missionList.Count];

                foreach (var mission in missionList)
                {
                    // Each mission lands at its own Index. For example, a set with missions
                    // indexed 0, 1, 2 fills a three-slot array, and an Index of 3 there would
                    // throw. With indices 0, 1, 1, slot 1 is overwritten and slot 2 stays null.
                    missionArray[mission.Index] = mission;
                }

                MissionSet missionSet = new MissionSet(data, missionArray);
                missionSetArray[missionSet.Index] = missionSet;

                // With several RoundBase 1 rows, the last one read wins; with none, the index
                // passed on stays -1.
                if(data.RoundBase == 1)
                {
                    endlessRoundMissionSetIndex = data.SetIndex;
                }
            }

            char[] charSeparators = new char[] { '_' };
            
            SUPPORTED_LANGUAGE_TYPE eLangageType = (SUPPORTED_LANGUAGE_TYPE)Enum.Parse(typeof(SUPPORTED_LANGUAGE_TYPE), tangent.gamelib.localization.LocalizationManager.Instance.Language);
            foreach (var stringData in m_missionStringDataList)
            {
                // IDs have the form set_mission, so "2_5" yields set 2, mission 5; empty pieces
                // from repeated underscores are dropped before parsing.
                string[] strIds = stringData.ID.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                int nMissionSetIndex = Convert.ToInt32(strIds[0]);
                int nMissionIndex = Convert.ToInt32(strIds[1]);

                missionSetArray[nMissionSetIndex].MissionList[nMissionIndex].DisplayString = stringData.GetStringByLanguage(eLangageType);
            }

            
            MissionManager.Instance.OnDataLoadComplete(missionSetArray, endlessRoundMissionSetIndex);

            // Clearing the singleton means the next Instance access builds a fresh manager whose
            // three lists start null, so a reload must set all three again.
            s_objSingleton = null;
        }
    }
}
