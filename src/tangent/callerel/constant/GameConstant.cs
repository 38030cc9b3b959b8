/*
 * Holds compile-time tuning values for scoring, coins, daily missions, score boosters, upgrades,
 * ride timing and the weekly event target. Because they are const, each value is copied into the
 * code that uses it when that code is compiled.
 */
using UnityEngine;
using tangent.callerel.item;

namespace tangent.callerel.constant
{
public class GameConstant
{
	public const int	SCORE_AMPLIFICATION_FACTOR	= 100;	// 100
	public const int	SCORE_PER_COIN	            = 2;	// 2
	public const int	COIN_COUNT_PER_SPECIAL_COIN	= 5;	// 5

	public const int	MAX_DAILY_MISSION_DAY_COUNT = 5;

	public const int SCORE_MULTIPLIER_ITEM_VALUE = 2;
	public const int SCORE_BOOSTER_VALUE = 2;

	public const int MAX_UPGRADE_COUNT = 6;

	public const float RIDE_DURATION = 30.0f;
	public const float RIDE_TIME_BOOSTER_FIRST_DELTA = 5.0f;
	public const float RIDE_TIME_BOOSTER_ADDITIONAL_DELTA = 1.0f;

	public const float RIDE_INHIBIT_TIME = 5.0f;
	/// <summary>
	/// Kept as a literal, so a change to RIDE_INHIBIT_TIME must be mirrored here by hand.
	/// </summary>
	public const float RIDE_INHIBIT_TIME_WITH_REDUCER = 1.5f;                // RIDE_INHIBIT_TIME * 0.3f

	public const int DEFAULT_WEEKLY_EVENT_TARGET_ITEM_COUNT = 10;
}
}
