using UnityEngine;

using tangent.callerel.constant;

namespace tangent.callerel.sound
{
    /// <summary>
    /// Plays the background music and the effect sounds, honouring the player's two sound
    /// switches, which are kept in PlayerPrefs.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        public enum EFFECT
        {
            Button,
            Coin,
            Start,
            BoxCrush,
            BoxOpen,
            ScoreCounting,
            Tada,
        }

        public static SoundManager Instance;

        public AudioSource  i_audioBGM;
        public AudioSource  i_audioEffect;

        public AudioClip    i_clipBGM;
        /// <summary>
        /// One clip per EFFECT, in the order of the enum.
        /// </summary>
        public AudioClip[]  i_arrEffectClip;

        bool                m_bBGMSound;
        bool                m_bEffectSound;

        bool                m_bBGMPlaying = false;
        EFFECT              m_eLastEffect = EFFECT.Button;
        bool                m_bEffectPlaying = false;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }

            // Both switches are on until the player turns them off.
            m_bBGMSound = PlayerPrefs.GetInt(PlayerPrefsKey.BGM_SOUND_ON, PlayerPrefsValue.TRUE) == PlayerPrefsValue.TRUE;
            m_bEffectSound = PlayerPrefs.GetInt(PlayerPrefsKey.EFFECT_SOUND_ON, PlayerPrefsValue.TRUE) == PlayerPrefsValue.TRUE;

            i_audioBGM.clip = i_clipBGM;
            i_audioBGM.loop = true;
        }

        void Start()
        {
            StartBGM();
        }

        public bool IsBGMSound
        {
            get { return m_bBGMSound; }
        }

        public bool IsEffectSound
        {
            get { return m_bEffectSound; }
        }

        /// <summary>
        /// Does nothing while the music switch is off.
        /// </summary>
        public void StartBGM()
        {
            if (!m_bBGMSound)
            {
                return;
            }

            i_audioBGM.Play();
            m_bBGMPlaying = true;
        }

        public void StopBGM()
        {
            i_audioBGM.Stop();
            m_bBGMPlaying = false;
        }

        /// <summary>
        /// Sets the pitch of the music; 1 is the normal speed.
        /// </summary>
        public void ChangePitch(float fPitch)
        {
            i_audioBGM.pitch = fPitch;
        }

        /// <summary>
        /// Turning the music off stops it at once; turning it on starts it again.
        /// </summary>
        public void SwitchBGM()
        {
            m_bBGMSound = !m_bBGMSound;
            SaveSwitch(PlayerPrefsKey.BGM_SOUND_ON, m_bBGMSound);

            if (m_bBGMSound)
            {
                StartBGM();
            }
            else
            {
                StopBGM();
            }
        }

        /// <summary>
        /// Turning the effects off also stops the effect that is playing.
        /// </summary>
        public void SwitchEffectSound()
        {
            m_bEffectSound = !m_bEffectSound;
            SaveSwitch(PlayerPrefsKey.EFFECT_SOUND_ON, m_bEffectSound);

            if (!m_bEffectSound)
            {
                StopEffect(m_eLastEffect);
            }
        }

        /// <summary>
        /// Effects share one channel, so a new effect replaces the one playing. Without a pitch the
        /// effect plays at the normal pitch 1.
        /// </summary>
        public void PlayEffect(EFFECT eEffect, float? fPitch = null)
        {
            if (!m_bEffectSound)
            {
                return;
            }

            int nIndex = (int)eEffect;
            i_audioEffect.clip = (nIndex < i_arrEffectClip.Length) ? i_arrEffectClip[nIndex] : null;
            i_audioEffect.pitch = fPitch ?? 1f;
            i_audioEffect.loop = false;
            i_audioEffect.Play();

            m_eLastEffect = eEffect;
            m_bEffectPlaying = true;
        }

        /// <summary>
        /// Stops the effect only when it is the one last played; another effect is left alone.
        /// </summary>
        public void StopEffect(EFFECT eEffect)
        {
            if (!m_bEffectPlaying || m_eLastEffect != eEffect)
            {
                return;
            }

            i_audioEffect.Stop();
            m_bEffectPlaying = false;
        }

        void SaveSwitch(string strKey, bool bOn)
        {
            PlayerPrefs.SetInt(strKey, bOn ? PlayerPrefsValue.TRUE : PlayerPrefsValue.FALSE);
            PlayerPrefs.Save();
        }
    }
}
