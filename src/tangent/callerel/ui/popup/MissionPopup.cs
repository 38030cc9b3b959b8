/*
 * Popup that sums up the current mission set: Awake hides it unless it was opened, Open pushes it
 * onto the back-button stack, shows it and fills the labels from MissionManager, and Close pops
 * before CloseForce hides it; the back button and the close button both close it.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.data;

namespace tangent.callerel.ui.popup
{
    public class MissionPopup : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public Text i_txtMissionSetNumber;
        public Text i_txtRewardMultiplier;
        public Text i_txtRewardKeyCount;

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
			Debug.Log("MissionPopup_Open==============");

			BackButtonHandler.Instance.Push(this);

            m_bOpened = true;
            gameObject.SetActive(true);
            // Labels refresh on every Open, after activation, so they show the mission set that is
            // current at that moment.
            UpdateUI();
        }

        public void Close()
        {
            BackButtonHandler.Instance.Pop(this);
            CloseForce();
        }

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
            int nMissionNumber = MissionManager.Instance.CurrentMissionSetNumber;
            string strMissionNumber                                     = LocalizationManager.Instance.GetPhrase("UI", "MISSION_SET_NUMBER").Text;
            // The localized MISSION_SET_NUMBER phrase is a format string whose first placeholder
            // receives the set number.
            i_txtMissionSetNumber.text = string.Format(strMissionNumber, nMissionNumber);

            MissionSet objMissionSet = MissionManager.Instance.CurrentMissionSet;
            // Both rewards are shown as plain numbers with no extra formatting.
            i_txtRewardMultiplier.text = objMissionSet.RewardResultCount.ToString();
            i_txtRewardKeyCount.text = objMissionSet.RewardKeyCount.ToString();
        }
    }
}
