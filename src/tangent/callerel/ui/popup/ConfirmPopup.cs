/*
 * A shared modal dialog with a title, body text and one of three button layouts, reached through
 * the static Instance. Open pushes it onto the back-button stack, stores the close callback and
 * two stay-open flags, and shows the panel. The back key acts as Cancel. With a flag unset, the
 * matching button pops the dialog, hides it and then runs the callback. With the flag set, the
 * button only reports its result, and the dialog stays open and on the stack. ChangeContent
 * rewrites an open dialog in place.
 */
using tangent.gamelib.localization;
using tangent.callerel.ui.game.running;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.popup
{
    public class ConfirmPopup : MonoBehaviour
        , BackButtonHandler.IBackButtonReceiver
    {

        /// <summary>
        /// MAX is a count marker. Passed to Open, it falls to the default branch and shows Cancel
        /// and OK.
        /// </summary>
        public enum BUTTON_TYPE
        {
            CANCEL_OK = 0,
            OK,
            Exit,
            MAX
        }

        /// <summary>
        /// Passed to the callback. The back key reports CANCEL, the same as the Cancel button.
        /// </summary>
        public enum RESULT
        {
            CANCEL = 0,
            OK,
            MAX
        }
        public GameObject i_objConfirmPopup;
        public GameObject i_objButtonType_CancelOK;
        public GameObject i_objButtonType_OK;
        public GameObject i_objButtonType_Exit;

        public Text i_txtTitle;
        public Text i_txtContents;
        /// <summary>
        /// These are arrays because each button layout carries its own label; Awake localizes all
        /// of them once.
        /// </summary>
        public Text[] i_txtOK;
        public Text[] i_txtCancel;

        public delegate void ON_CLOSE_CONFIRMPOPUP(RESULT eResult);
        private ON_CLOSE_CONFIRMPOPUP m_fnOnCloseConfirmPopup;

        /// <summary>
        /// Set on every Awake, so the last instance to wake wins. DataClear releases it.
        /// </summary>
        public static ConfirmPopup Instance;
        /// <summary>
        /// When true, OK only invokes the callback; the dialog is neither closed nor popped.
        /// </summary>
        private bool isNextOk=false;
        private bool isNextCancel = false;


        void Awake()
        {
            Debug.Log("ConfirmPopup_Awake=========");
            foreach (Button btn in gameObject.GetComponentsInChildren<Button>(true))
            {
                Debug.Log(btn.name + "----------==========");
            }
            Instance = this;

            foreach (Text txt in i_txtOK)
                txt.text = LocalizationManager.Instance.GetPhrase("UI", "BUTTON_CONFIRM").Text;
            foreach (Text txt in i_txtCancel)
                txt.text = LocalizationManager.Instance.GetPhrase("UI", "EXIT_CANCEL").Text;

            // The panel starts hidden unless a callback is already stored, which happens when Open
            // with a callback ran before this Awake. An earlier Open with no callback is hidden
            // here.
            if (m_fnOnCloseConfirmPopup == null)
                Hide();
        }

        public void DataClear()
        {
            Debug.Log("ConfirmPopup_DataClear=========");
            // Does not pop the dialog from the back-button stack or hide its panel.
            m_fnOnCloseConfirmPopup = null;
            Instance = null;
        }
        
        public void Open(string strTitle, string strContents, ON_CLOSE_CONFIRMPOPUP fnOnCloseConfirmPopup = null, BUTTON_TYPE eButtonType = BUTTON_TYPE.CANCEL_OK, bool _isNextOK = false, bool _isNextCancel = false)
        {
            Debug.Log("ConfirmPopup_Open=============");
            // Pushed on every call, even when the dialog is already open. A second Open without a
            // close leaves two entries, which ChangeContent avoids.
            BackButtonHandler.Instance.Push(this);
            m_fnOnCloseConfirmPopup = fnOnCloseConfirmPopup;
            i_txtTitle.text = strTitle;
            i_txtContents.text = strContents;
            isNextOk = _isNextOK;
            isNextCancel = _isNextCancel;
            Debug.Log("==========strTitle" + i_txtTitle.text);
            Debug.Log("==========strContents" + i_txtContents.text);
            Debug.Log("===========_isNextOK");
            Debug.Log("===========_isNextCancel");

            switch (eButtonType)
            {
                case BUTTON_TYPE.OK:
                    i_objButtonType_CancelOK.SetActive(false);
                    i_objButtonType_OK.SetActive(true);
                    i_objButtonType_Exit.SetActive(false);
                    break;

                case BUTTON_TYPE.CANCEL_OK:
                // Unlisted values, MAX included, show the Cancel/OK layout.
                default:
                    i_objButtonType_CancelOK.SetActive(true);
                    i_objButtonType_OK.SetActive(false);
                    i_objButtonType_Exit.SetActive(false);
                    break;
                case BUTTON_TYPE.Exit:
                    i_objButtonType_CancelOK.SetActive(false);
                    i_objButtonType_OK.SetActive(false);
                    i_objButtonType_Exit.SetActive(true);

                    break;

            }
            i_objConfirmPopup.SetActive(true);
        }

        /// <summary>
        /// Swaps content while open without pushing again.
        /// </summary>
        public void ChangeContent(string strTitle, string strContents, ON_CLOSE_CONFIRMPOPUP fnOnCloseConfirmPopup = null, BUTTON_TYPE eButtonType = BUTTON_TYPE.CANCEL_OK, bool _isNextOK = false, bool _isNextCancel = false)
        {
            m_fnOnCloseConfirmPopup = fnOnCloseConfirmPopup;
            i_txtTitle.text = strTitle;
            i_txtContents.text = strContents;
            isNextOk = _isNextOK;
            isNextCancel = _isNextCancel;


            switch (eButtonType)
            {
                case BUTTON_TYPE.OK:
                    i_objButtonType_CancelOK.SetActive(false);
                    i_objButtonType_OK.SetActive(true);
                    i_objButtonType_Exit.SetActive(false);
                    break;

                case BUTTON_TYPE.CANCEL_OK:
                default:
                    i_objButtonType_CancelOK.SetActive(true);
                    i_objButtonType_OK.SetActive(false);
                    i_objButtonType_Exit.SetActive(false);
                    break;
                case BUTTON_TYPE.Exit:
                    i_objButtonType_CancelOK.SetActive(false);
                    i_objButtonType_OK.SetActive(false);
                    i_objButtonType_Exit.SetActive(true);
       
                    break;
   
            }

            i_objConfirmPopup.SetActive(true);
        }

        /// <summary>
        /// Pops and hides before the callback so a callback that opens another popup, this one
        /// included, pushes onto a consistent stack and stays shown.
        /// </summary>
        void Close(RESULT eResult)
        {
            Debug.Log("ConfirmPopup_Close=========");
            BackButtonHandler.Instance.Pop(this);
            Hide();
            if (m_fnOnCloseConfirmPopup != null)
            {
                m_fnOnCloseConfirmPopup(eResult);
            }
        }

        void Hide()
        {
            // Only the panel is deactivated and the back-button stack is untouched, which is why
            // Awake can call this before anything has been pushed.
            i_objConfirmPopup.SetActive(false);
        }
        public void OnClick_BackButton()
        {
            // The back key is Cancel, so isNextCancel also governs it.
            OnClick_Cancel();
        }

        /// <summary>
        /// With isNextCancel unset the dialog closes and also closes Continue when a run shows it;
        /// with it set only the callback runs and the dialog stays open.
        /// </summary>
        public void OnClick_Cancel()
        {
            Debug.Log("ConfirmPopup_OnClick_Cancel=========");
            if (isNextCancel == false)
            {
                Close(RESULT.CANCEL);
                // Continue is closed only after this dialog is popped and its callback has run.
                if (Continue.instance != null && Continue.instance.gameObject.activeSelf)
                    Continue.instance.Close(true);
            }
            else
                if (m_fnOnCloseConfirmPopup != null)
                {
                    m_fnOnCloseConfirmPopup(RESULT.CANCEL);
                }
        }

        public void OnClick_OK()
        {
            Debug.Log("ConfirmPopup_OnClick_OK=========");
            // Unlike Cancel, OK never touches Continue.
            if (isNextOk == false)
                Close(RESULT.OK);
            else
                if (m_fnOnCloseConfirmPopup != null)
            {
                m_fnOnCloseConfirmPopup(RESULT.OK);
            }
        }
        
    }
}
