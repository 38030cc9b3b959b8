/*
 * Holds the player's own entry, previous ranking, reward item and count, and friends' entries,
 * with every value kept as text.
 */
using System.Collections.Generic;
using UnityEngine;


namespace tangent.callerel.data
{
	public class WeeklyRankingInfoFromJson
	{
		public WeeklyRankingDataFromJson MyRankingInfo;
		public string PreviousRanking;
		public string RewardItemID;
		public string RewardItemCount;
		public List< WeeklyRankingDataFromJson > FriendRankingInfoList;

	}
}
