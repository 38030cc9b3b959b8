/*
 * Receives animator events as integers mapped onto AnimationType and uses them to drive the
 * runner, camera, time scale and music pitch. At the start of a special jump it plays the camera
 * animation, slows time from m_StartTimeScale toward m_EndTimeScale, lowers the BGM pitch to
 * m_BGMPitchValue and blows up nearby platforms. The pitch returns to 1 in two ways: when the time
 * manager calls back, or when a special jump lands at Jump_Down, which also sets time scale to 1.
 */
using tangent.callerel.sound;
using UnityEngine;

public class AnimatorProcessor : MonoBehaviour {
    protected TomInGameManager gameManager;

    [Range(0f, 1f)]
    public float m_StartTimeScale = 0.2f;
    [Range(0f, 1f)]
    public float m_EndTimeScale = 0.1f;
    [Range(0f, 1f)]
    public float m_BGMPitchValue = 0.8f;

    public enum AnimationType
    {
        None = -1 ,
        Run = 0 ,
        JumpSp_Start ,
        JumpSp_End ,
        Jump_Up ,
        Jump_Down ,
        Jump_End ,
    }

    // Use this for initialization
    void Start()
    {
        // This cast requires the current InGameManager to be a TomInGameManager; any other type
        // throws InvalidCastException.
        gameManager = (TomInGameManager)InGameManager.Instance;
    }

    /// <summary>
    /// The int comes from the animation event. Values that match no case fall through the switch
    /// and do nothing.
    /// </summary>
    public void AnimationEvent( int type )
    {        
        switch ( (AnimationType)type )
        {
            case AnimationType.None: break;

            case AnimationType.Run: gameManager.m_runner.isStartRun = true; break;
            case AnimationType.JumpSp_Start:
                gameManager.PlayAnimation( "Camera_Jump_Sp" );
                InGameTimeManager.Instance.StartTimeScale( m_StartTimeScale, m_EndTimeScale, () =>
                {
                    SoundManager.Instance.ChangePitch(1f);
                } );
                // The pitch drops right away, and the callback passed above sets it back to 1 when
                // InGameTimeManager invokes it.
                SoundManager.Instance.ChangePitch( m_BGMPitchValue );
                DynamicPlatform.Instance.Blowup( transform.position, 30, 2500, 2.0f );
                break;

            case AnimationType.JumpSp_End: InGameTimeManager.Instance.FinishTimeScale(); break;

            case AnimationType.Jump_Up: break;

            case AnimationType.Jump_Down:
                {
                    // Only special jumps are ended here; a normal jump's Jump_Down leaves time
                    // scale and pitch alone.
                    if ( gameManager.m_runner.GetJumpType() == TomRunnerController.JUMPTYPE.SPECIAL )
                    {                        
                        gameManager.m_runner.SpecialJumpEnd();
                        // Normal time and pitch are restored at once, whatever point the slow
                        // motion started at JumpSp_Start has reached.
                        InGameTimeManager.Instance.SetTimeScale( 1.0f );
                        SoundManager.Instance.ChangePitch( 1f );
                    }
                }
                break;

        }
    }

}
