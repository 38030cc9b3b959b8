/*
 * Plays the chosen sound effect each time the object is enabled.
 */
using UnityEngine;

using tangent.callerel.sound;

public class SoundPlayer : MonoBehaviour
{
    public SoundManager.EFFECT m_sound;

    void OnEnable()
    {
        SoundManager.Instance.PlayEffect(m_sound);
    }
}
