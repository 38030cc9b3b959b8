/*
 * Shows a modal trophy award with its name, localized trophy grade, reward icon and count, and
 * registers it on the back-button stack while open. A tap, the back key and a five-second timer
 * all route to Close. Close pops the popup from the stack, hides it and runs the caller's close
 * callback once. Unity stops the timer when the object is deactivated, so an earlier close ends
 * it.
 */
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.callerel.ui.lobby.store;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.popup
{
    public class AwardReward : MonoBehaviour
        , BackButtonHandler.IBackButtonReceiver
    {
        public Text i_txtAwardTitle;
        public Text i_txtAwardName;
        public Text i_txtAwardType;
        public Image i_imgRewardIcon;
        public Text i_txtRewardCount;
        public Text i_txtOK;

        public delegate void ONCLOSE();
        private ONCLOSE m_fnOnClose;
        private bool m_bOpened;
        private GameObject m_characterModel;

        void Awake()
        {
            // Open sets m_bOpened before SetActive(true), so the first Awake triggered by that
            // activation leaves the popup shown.
            if (!m_bOpened)
                gameObject.SetActive(false);
        }

        public void Open(string strAwardName, int nAwardType, int nRewardItemID, int nRewardCount, ONCLOSE fnOnClose = null)
        {
            Debug.Log("AwardReward_Open==============");
            m_fnOnClose = fnOnClose;

            m_bOpened = true;
            gameObject.SetActive(true);
            BackButtonHandler.Instance.Push(this);

            Init(strAwardName, nAwardType, nRewardItemID, nRewardCount);
        }

        void Close()
        {
            m_bOpened = false;
            BackButtonHandler.Instance.Pop(this);
            gameObject.SetActive(false);

            // Runs after Pop and hiding and is then cleared, so it fires at most once per Open.
            if (m_fnOnClose != null)
            {
                m_fnOnClose();
                m_fnOnClose = null;
            }
        }

        public void OnClick_BackButton()
        {
            OnClick_Tap();
        }

        public void OnClick_Tap()
        {
           Close();
        }
        private void Init(string strAwardName, int nAwardType, int nRewardItemID, int nRewardCount)
        {
            i_txtAwardTitle.text = LocalizationManager.Instance.GetPhrase("UI", "AWARDS_TITLE").Text;

            i_txtAwardName.text = strAwardName;
            // Only bronze, silver and gold set the grade text. Any other value leaves whatever
            // text the field already had.
            switch (nAwardType)
            {
                    case (int)Achievement.TYPE.BRONZE_TROPHY:
                    i_txtAwardType.text = LocalizationManager.Instance.GetPhrase("UI", "AWARDS_BRONZE").Text;
                        break;

                    case (int)Achievement.TYPE.SILVER_TROPHY:
                    i_txtAwardType.text = LocalizationManager.Instance.GetPhrase("UI", "AWARDS_SILVER").Text;
                        break;

                    case (int)Achievement.TYPE.GOLD_TROPHY:
                    i_txtAwardType.text = LocalizationManager.Instance.GetPhrase("UI", "AWARDS_GOLD").Text;
                        break;
            }

            // The item id arrives here as an int, unlike ADRewardPopup, which takes
            // ITEM_PREDEFINED_ID.
            i_imgRewardIcon.sprite = data.ItemDataManager.Instance.GetById(nRewardItemID).IconSprite;

            // A count of 3 shows as "x 3", with a space after the x.
            i_txtRewardCount.text = string.Format("x {0}", nRewardCount);

            i_txtOK.text = LocalizationManager.Instance.GetPhrase("UI", "EXIT_OK").Text;

            StartCoroutine(Play_Wait());
        }

        System.Collections.IEnumerator Play_Wait()
        {
            yield return new WaitForSeconds(5);
            Close();
        }
    }
}
