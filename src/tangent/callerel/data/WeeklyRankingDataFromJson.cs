/*
 * String fields of one ranking entry; WeeklyRankingData parses the numeric ones.
 */
using UnityEngine;


namespace tangent.callerel.data
{
	public class WeeklyRankingDataFromJson
	{
		public string CharacterID;
		public string Name;
		public string Score;

	}
}
