/*
 * Shows a new high score with the current character running behind it. Open stores the callback,
 * shows and pushes the popup, writes the score, starts a one-second hold, then acquires a UI model
 * of the player's current character and costume and plays its run animation at half speed. After
 * the hold, a tap or back press calls Will_ToAndroid.Resume and closes. Close pops the stack,
 * restores the animator speed, releases the model and ends the UI model event before invoking the
 * callback once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using tangent.callerel.data;
using tangent.callerel.resource;

namespace tangent.callerel.ui.popup
{
    public class Highscore : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public Text i_txtScore;
        public GameObject i_objTapToContinue;
        public Transform i_tfmTom; 
        public delegate void ONCLOSE();

        ONCLOSE m_fnOnClose = null;
        bool m_bOpened = false;
        /// <summary>
        /// True during the hold started by Play_Wait; taps and back presses are dropped while it is
        /// set.
        /// </summary>
        bool m_bIgnoreTap = false;

        GameObject m_characterModel;
        Animator   m_animator;


        void Awake()
        {
            if (!m_bOpened)
            {
                gameObject.SetActive(false);
            }
        }

        public void Open(long lScore, ONCLOSE fnOnClose = null)
        {
            m_fnOnClose = fnOnClose;

            m_bOpened = true;
            gameObject.SetActive(true);

            BackButtonHandler.Instance.Push(this);

            Init(lScore);
            AttachTom();
        }

        void Close()
        {
            m_bOpened = false;
            BackButtonHandler.Instance.Pop(this);
            gameObject.SetActive(false);

            DetachTom();

            if (m_fnOnClose != null)
            {
                m_fnOnClose.Invoke();
                // Cleared after the call so a later Close without a new Open does not run the same
                // callback again.
                m_fnOnClose = null;
            }
        }

        public void OnClick_BackButton()
        {
            OnClick_Tap();
        }

        public void OnClick_Tap()
        {
            if (!m_bIgnoreTap)
            {
                Will_ToAndroid.Resume();
                Close();
            }
        }

        void Init(long lScore)
        {
            i_txtScore.text = lScore.ToString();

            StartCoroutine(Play_Wait());
        }

        void AttachTom()
        {
            // Start and end dispatches come in pairs: AttachTom sends start before acquiring and
            // DetachTom sends end after releasing.
            ResourceManager.Instance.DispatchUIStartUsingCharacterModelsEvent();

            m_characterModel = ResourceManager.Instance.AcquireUICharacterModel(
                this,
                MyInfo.Instance.CurrentCharacterID, 
                MyInfo.Instance.CurrentCostumeID);

            m_characterModel.transform.SetParent(i_tfmTom, false);
            m_characterModel.SetActive(true);

            m_animator = m_characterModel.GetComponent<Animator>();
            if (m_animator != null)
            {
                m_animator.Play("run");
                SetAnimatorSpeed(0.5f);
            }
        }

        void DetachTom()
        {
            const float DefaultAnimationSpeed = 1.0f;
            // Speed is reset before release, so the model goes back at the normal speed of 1.0
            // rather than the 0.5 set in AttachTom.
            SetAnimatorSpeed(DefaultAnimationSpeed);

            if (m_characterModel != null)
            {
                ResourceManager.Instance.ReleaseCharacterModel(this, m_characterModel);
                m_characterModel = null;
            }

            ResourceManager.Instance.DispatchUIEndUsingCharacterModelsEvent();
        }

        void SetAnimatorSpeed(float value)
        {
            if (m_animator != null)
            {
                m_animator.speed = value;
            }
        }

        IEnumerator Play_Wait()
        {
            m_bIgnoreTap = true;
            // The continue hint is hidden for the hold and shown once taps are accepted.
            i_objTapToContinue.SetActive(false);
            yield return new WaitForSeconds(1.0f);
            m_bIgnoreTap = false;
            i_objTapToContinue.SetActive(true);
        }
    }
}
