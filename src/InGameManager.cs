/*
 * Abstract base for a game-session manager. Subclasses implement starting, ending, pausing and
 * scoring, while the base stores the current STATE. SetState broadcasts it to this object and its
 * children.
 */
using UnityEngine;


public abstract class InGameManager : MonoBehaviour {
    public enum STATE
    {
	    UNINIT = 0,
	    /// <summary>
	    /// This alias shares the value 0 with UNINIT, so an unset m_state equals both names.
	    /// </summary>
	    NOT_INITIALIZED = UNINIT,
	    INITIALIZED,
	    LOBBY,
	    START_INGAME,
	    PLAYING,
	    GAME_END,
	    READY,
	    CONFIRM_ENEDED,
	    REVIVE,
    };

	private STATE m_state;

	public static InGameManager Instance;

	public abstract void StartGame();
	public abstract void EndGame();
	public abstract void Pause(bool pause);
    public abstract void AddScore(float s);


    public STATE GetState()
	{
		return m_state;
	}

    public void SetState(STATE s)
	{
		Debug.Log("InGameManager_SetState=============");
        m_state = s;
		// DontRequireReceiver lets the broadcast reach children that have no OnStateChanged method
		// without logging an error.
		BroadcastMessage("OnStateChanged",m_state,SendMessageOptions.DontRequireReceiver);
	}

    public bool isPlaying
    {
        get
        {
            return m_state == STATE.PLAYING;
        }
    }
}
