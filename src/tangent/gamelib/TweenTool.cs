using System.Collections;
using UnityEngine;

namespace tangent.gamelib
{
	public static class TweenTool
	{
		/// <summary>
		/// Moves rtfmTarget's anchoredPosition in a straight line to v2Goal over fTargetTime. Time
		/// does not pass while objPauseState reports a pause.
		/// </summary>
		public static IEnumerator UIPositionTween(RectTransform rtfmTarget, Vector2 v2Goal, float fTargetTime, bool bScaledTime = false, INeedPauseState objPauseState = null)
		{
			if (fTargetTime <= 0)
			{
				rtfmTarget.anchoredPosition = v2Goal;
				yield break;
			}

			Vector2 v2Start = rtfmTarget.anchoredPosition;
			float fElapsedTime = 0;

			while (fElapsedTime < fTargetTime)
			{
				yield return null;

				if (objPauseState == null || !objPauseState.IsPause())
				{
					if (bScaledTime == true) fElapsedTime += Time.deltaTime;
					else fElapsedTime += Time.unscaledDeltaTime;

					rtfmTarget.anchoredPosition = v2Start + (v2Goal - v2Start) * Mathf.Clamp01(fElapsedTime / fTargetTime);
				}
			}
		}
	}
}
