/*
 * Tracks normal or chasing mode. Each DequeueNextChasingMode call flips the mode and reports
 * whether it is now chasing, so calls from the start return true, false, true, and so on.
 */
using UnityEngine;

public class TomChaseModeManager : MonoBehaviour
{
	private enum GAME_MODE
	{
		NORMAL,
		CHASING
	}

	private float m_currentStartingPlatformNodeZ;

	private GAME_MODE m_currentGameMode;

	private void Start()
	{
	}

	public bool DequeueNextChasingMode()
	{
		switch (m_currentGameMode)
		{
		case GAME_MODE.NORMAL:
			m_currentGameMode = GAME_MODE.CHASING;
			break;
		case GAME_MODE.CHASING:
			m_currentGameMode = GAME_MODE.NORMAL;
			break;
		}
		return m_currentGameMode == GAME_MODE.CHASING;
	}

	private void OnStateChanged(InGameManager.STATE state)
	{
		if (state == InGameManager.STATE.START_INGAME)
		{
			m_currentStartingPlatformNodeZ = 0f;
		}
	}
}
