using System.Collections.Generic;
using UnityEngine;
using tangent.gamelib.usertask;

namespace tangent.callerel.data {
    /// <summary> This is a class of mission object at the tomline.</summary>
    public class Mission : UserTask {
        #region Member Variable Declaration Block
        /// <summary>
        /// Cost in the currency picked by m_skipType; for ADS it is read but not charged by
        /// MissionManager.SkipMission.
        /// </summary>
        private int m_skipPrice;
        private SkipType m_skipType;

        #endregion
        /// <summary> It is a enum of skip type.</summary>
        public enum SkipType {
            /// <summary> A skip type of a dia.</summary>
            DIA = 1,
            /// <summary> A skip type of a coin.</summary>
            COIN = 2,
            /// <summary> A skip type of a admob advertisement.</summary>
            ADS = 3
        }

        /// <summary> A getter of a skip price of the mission.</summary>
        public int SkipPrice
        {
            get { return m_skipPrice; }
        }

        /// <summary> A getter of a skip type of the mission.</summary>
        public SkipType eSkipType
        {
            // DIA is charged in PEANUT items and COIN in COIN items; ADS plays a rewarded video
            // instead of charging.
            get { return m_skipType; }
        }

        /// <summary> Creator.</summary>
        /// <param name="_index">mission index number.</param>
        /// <param name="_completeCount">complete count of the mission.</param>
        /// <param name="_eventTypeID">event type that progress mission event.</param>
        /// <param name="_eventTargetItemIDList">target item ids that progress mission event.</param>
        /// <param name="_progressType">progress type of the mission.</param>
        /// <param name="_resetEventTypeIDList">reset event type.</param> 
        /// <param name="_skipPrice">a skip price of a mission.</param> 
        /// <param name="_skipType">a skip type of a mission.</param> 
        public Mission( int _index, long _completeCount, int _eventTypeID, HashSet<int> _eventTargetItemIDList, PROGRESS_TYPE _progressType, int _resetEventTypeIDList, int _skipPrice
         ,SkipType _skipType)
         : base(_index, _completeCount, _eventTypeID, _eventTargetItemIDList, _progressType, _resetEventTypeIDList)
         {
             // Skip settings are stored as given and never checked here, so zero or negative
             // prices are passed on unchanged.
             m_skipPrice = _skipPrice;
             m_skipType = _skipType;
         }
    }
}
