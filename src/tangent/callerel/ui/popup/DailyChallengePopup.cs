/*
 * Popup shell for the daily challenge: Awake hides it unless it was already opened, Open pushes it
 * onto the back-button stack and shows it, and Close pops the stack before CloseForce hides it.
 */
using UnityEngine;
using tangent.gamelib;
using tangent.callerel.data;

namespace tangent.callerel.ui.popup
{
    public class DailyChallengePopup : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        bool m_bOpened = false;

        void Awake()
        {
            if (!m_bOpened)
            {
                gameObject.SetActive(false);
            }
        }

        public void Open()
        {
			Debug.Log("DailyChallengePopup_Open============");

			BackButtonHandler.Instance.Push(this);

            m_bOpened = true;
            gameObject.SetActive(true);
            UpdateUI();
        }

        public void Close()
        {
            BackButtonHandler.Instance.Pop(this);
            CloseForce();
        }

        /// <summary>
        /// CloseForce hides the popup without touching the back-button stack; Close is the path
        /// that also pops it.
        /// </summary>
        public void CloseForce()
        {
            m_bOpened = false;
            gameObject.SetActive(false);
        }

        public void OnClick_BackButton()
        {
            Close();
        }

        public void OnClick_Close()
        {
            Close();
        }

        void UpdateUI()
        {
			
        }
    }
}
