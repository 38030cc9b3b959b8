/*
 * Fills each child SubMissionItem with the mission at the same index in the current set, both on
 * enable and when a row asks after a skip, and also sets the multiplier and title texts.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.callerel.data;

using tangent.callerel.ui.lobby;
using tangent.gamelib.localization;

namespace tangent.callerel.ui.common
{
	public class SubMissionList : MonoBehaviour
	{
        public Text i_txtScoreMultiplier;
        public Text i_txtMission;

		void OnEnable()
		{
			SetData();
		}

		public void SetData( )
		{
			MissionSet missionSet					= MissionManager.Instance.CurrentMissionSet;
			Mission[] arrayMission					= missionSet.MissionList;

			// The loop runs over the child count, not the array length: every child needs a
			// SubMissionItem, and the set must hold at least as many missions as there are
			// children or the index goes out of range.
			int missionCount						= transform.childCount;

			for( int i = 0; i < missionCount; i++ )
			{
				Mission mission							= arrayMission[ i ];

				transform.GetChild( i ).GetComponent<SubMissionItem>().SetData( mission );
			}

            if (this.i_txtScoreMultiplier != null)
            {
                // Shows the reward count minus one, e.g. 3 shows "x2".
                this.i_txtScoreMultiplier.text = string.Concat("x", missionSet.RewardResultCount - 1);
            }

            if (this.i_txtMission != null)
            {
                this.i_txtMission.text = LocalizationManager.Instance.GetPhrase("UI", "QUEST_MISSIONS").Text;
            }
        }
	}
}
