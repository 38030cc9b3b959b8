using UnityEngine;
using LitJson;
using tangent.gamelib.user;

namespace tangent.callerel.data
{
	/// <summary>
	/// Holds no members or state.
	/// </summary>
	public class WeeklyRankingManager
	{
	}
}
