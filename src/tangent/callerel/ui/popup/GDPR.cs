/*
 * Privacy consent popup with two modes. Opened with Tile, it hides the close button and the back
 * button opens the exit popup, so only agreeing or disagreeing closes it; opened with Option, it
 * can be closed, and disagreeing first switches to a quit notice. Each choice writes
 * SharedData.isGDPRAgreed, and Close passes OK or CANCEL to the callback from that stored flag,
 * not from the button that closed it.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib;
using tangent.callerel.data;

namespace tangent.callerel.ui.popup
{
    public class GDPR : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        private const string gdprTitleText = "Privacy Policy(GDPR)";
        private const string quitTitleText = "NOTICE";

        private const string gdprContentText = "Your agreement is required about service terms and privacy policy to use this app.";
        private const string quitContentText = "The game won't able to use any longer, will you proceed it?";

        public enum OpenType
        {
            Tile,
            Option,
        }

        public delegate void ON_CLOSE_GDPRPOPUP(ConfirmPopup.RESULT result);

        public Text i_txtTitle;
        public Text i_txtContent;
        public GameObject i_objTitleButton;
        public GameObject i_objOptionButton;
        public GameObject i_objCloseButton;
        public GameObject i_objQuitButton;

        public ExitPopup m_ExitPopup;

        /// <summary>
        /// Replaced on every Open, so Close invokes the callback passed most recently.
        /// </summary>
        ON_CLOSE_GDPRPOPUP m_fnOnClosePopup = null;
        OpenType m_openType;

        public void Open(OpenType _openType, ON_CLOSE_GDPRPOPUP _fnOnClosePopup = null)
        {
            Debug.Log("GDPR_Open===========");
            BackButtonHandler.Instance.Push(this);

            gameObject.SetActive(true);
            m_openType = _openType;
            m_fnOnClosePopup = _fnOnClosePopup;
            SetGDPR_UI();
        }

        public void Close()
        {
            BackButtonHandler.Instance.Pop(this);
            gameObject.SetActive(false);

            if (m_fnOnClosePopup != null)
            {
                // The result follows the shared flag, so closing in Option mode without a choice
                // reports the consent state that was already stored.
                m_fnOnClosePopup.Invoke(SharedData.Instance.isGDPRAgreed ? ConfirmPopup.RESULT.OK : ConfirmPopup.RESULT.CANCEL);
            }
        }

        public void OnClick_BackButton()
        {
            // In Tile mode the back button never closes the popup; Close runs there only from
            // Agree or Disagree.
            if (m_openType == OpenType.Tile) 
            { 
                m_ExitPopup.Open();
            }
            else
            {
                Close();
            }
        }

        public void OnClick_LearnMore()
        {
            // Opens an external page through the platform; the popup stays open.
            Application.OpenURL("http://gdprinfo.example:33364/GdprServer/aosdesc.html");  
        }
        public void OnClick_Agree()
        {
            SetGDPRAgree(true);
            Close();
        }

        public void OnClick_Disagree(bool isClose)
        {
            switch (m_openType)
            {
                case OpenType.Tile:
                    {
                        SetGDPRAgree(false);
                        Close();
                    }
                    break;
                // In Option mode, isClose true closes without changing consent; false shows the
                // quit notice, where Yes stores disagreement and closes and No returns to the
                // consent text.
                case OpenType.Option:
                    {
                        if (isClose)
                        {
                            Close();
                            return;
                        }
                        SetQuit_UI();
                    }
                    break;
            }
            
        }

        public void OnClick_Quit_Yes()
        {
            SetGDPRAgree(false);
            Close();
        }

        public void OnClick_Quit_No()
        {
            SetGDPR_UI();
        }

        void SetGDPR_UI()
        {
            // The close button ends up shown only in Option mode, and each mode-specific button
            // group follows m_openType.
            i_objCloseButton.SetActive(true);
            if (m_openType == OpenType.Tile)
            {
                i_objCloseButton.SetActive(false);
            }

            i_objQuitButton.SetActive(false);
            i_objTitleButton.SetActive(m_openType == OpenType.Tile);
            i_objOptionButton.SetActive(m_openType == OpenType.Option);

            i_txtTitle.text = gdprTitleText;
            i_txtContent.text = gdprContentText;
            // Consent text is aligned top-left; SetQuit_UI centers the shorter quit text.
            i_txtContent.alignment = TextAnchor.UpperLeft;

        }
        void SetQuit_UI()
        {
            i_objCloseButton.SetActive(false);
            i_objQuitButton.SetActive(true);
            i_objTitleButton.SetActive(false);
            i_objOptionButton.SetActive(false);


            i_txtTitle.text = quitTitleText;
            i_txtContent.text = quitContentText;
            i_txtContent.alignment = TextAnchor.MiddleCenter;
        }

        /// <summary>
        /// Only writes the shared flag; Close reads it back to pick the callback result.
        /// </summary>
        private void SetGDPRAgree(bool _isAgree)
        {
            SharedData.Instance.isGDPRAgreed = _isAgree; 
        }

    }
}
