/*
 * Coroutine that waits the given seconds, counting scaled or unscaled frame time, and halts the
 * countdown while the optional pause source reports paused.
 */
using System.Collections;
using UnityEngine;

namespace tangent.gamelib
{
	public class YieldTool : MonoBehaviour
	{
		public static IEnumerator WaitForSecond(float fTargetTime, bool bScaledTime = false, INeedPauseState objPauseState = null)
		{
			if (fTargetTime <= 0) yield break;

			while (fTargetTime > 0)
			{
				yield return null;

				if (objPauseState == null || !objPauseState.IsPause())
				{
					if (bScaledTime == true) fTargetTime -= Time.deltaTime;
					else fTargetTime -= Time.unscaledDeltaTime;
				}
			}
		}
	}
}
