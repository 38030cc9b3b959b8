/*
 * Declares a class that has no fields or methods.
 */
using UnityEngine;
using LitJson;

namespace tangent.callerel.data
{
	public class WeeklyRankingManager
	{
	}
}
