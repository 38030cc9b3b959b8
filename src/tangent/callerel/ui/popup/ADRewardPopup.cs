/*
 * Shows a modal reward notice with a localized line, the item icon and the count, and registers it
 * on the back-button stack while it is open. It closes on a tap, on the back key, or five seconds
 * after opening. Each close pops it from the stack, hides it and runs the caller's close callback
 * once.
 */
using tangent.gamelib.localization;
using tangent.callerel.item;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.popup
{
    public class ADRewardPopup : MonoBehaviour
        , BackButtonHandler.IBackButtonReceiver
    {
        public Text i_txtAwardName;
        public Image i_imgRewardIcon;
        public Text i_txtRewardCount;
        public Text i_txtOK;

        public delegate void ONCLOSE();
        private ONCLOSE m_fnOnClose;
        private bool m_bOpened;
        private GameObject m_characterModel;

        void Awake()
        {
            // Open sets m_bOpened before it activates the object. So when that activation triggers
            // the first Awake, the popup is not hidden again.
            if (!m_bOpened)
                gameObject.SetActive(false);
        }

        public void Open(ITEM_PREDEFINED_ID nRewardItemID, long nRewardCount, ONCLOSE fnOnClose = null)
        {
            Debug.Log("ADRewardPopup_Open--------===========");
            m_fnOnClose = fnOnClose;

            m_bOpened = true;
            gameObject.SetActive(true);
            BackButtonHandler.Instance.Push(this);
            Init(nRewardItemID, nRewardCount);
        }

        void Close()
        {
            m_bOpened = false;
            BackButtonHandler.Instance.Pop(this);
            gameObject.SetActive(false);

            if (m_fnOnClose != null)
            {
                // The callback runs after Pop and hiding, so it sees this popup already off the
                // stack.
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
        private void Init(ITEM_PREDEFINED_ID nRewardItemID, long nRewardCount)
        {
            i_txtAwardName.text = string.Format(LocalizationManager.Instance.GetPhrase("UI", "ADS_REWARD_TEXT").Text, nRewardCount);
            i_imgRewardIcon.sprite = data.ItemDataManager.Instance.GetById(nRewardItemID).IconSprite;
            i_txtRewardCount.text = string.Format("x {0}", nRewardCount);
            i_txtOK.text = LocalizationManager.Instance.GetPhrase("UI", "BUTTON_CONFIRM").Text;
            StartCoroutine(Play_Wait());
        }

        System.Collections.IEnumerator Play_Wait()
        {
            // Unity stops this coroutine when the object is deactivated, so a tap that closes the
            // popup first cancels the timer.
            yield return new WaitForSeconds(5);
            Close();
        }
    }
}
