/*
 * Runs the settings popup: sound toggles, language choice, cloud save, help page, platform login,
 * GDPR consent, purchase restore and a server check that grants peanuts. Awake hides a fixed set
 * of buttons and texts by GameObject name, plus the Google and refund objects by reference. Open
 * pushes the popup onto BackButtonHandler, shows it and fills its texts through UpdateUI. Close
 * undoes that and closes the language picker if it is showing. Handlers work through shared
 * singletons such as SoundManager, GameCenterManager and BillingManager, cover network or platform
 * calls with a PopupManager indicator, and report results in ConfirmPopup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.billing;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.callerel.sound;
using tangent.callerel.ui.game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace tangent.callerel.ui.popup
{
    public class Setting : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public Text i_txtTitle;

        public Text i_txtBGM;
        /// <summary>
        /// Active when background music is off: UpdateUI sets it from the negation of IsBGMSound.
        /// </summary>
        public GameObject i_objBGMCheck;

        public Text i_txtEffect;
        /// <summary>
        /// Follows the same inverse rule as the BGM check, for effect sound.
        /// </summary>
        public GameObject i_objEffectCheck;

        public Text i_txtLanguage;
        public SelectLanguagePopup m_Language;

        public Text i_txtUserID;
        public Text i_txtSuppot;

        public GameObject i_objGoogleButton;
        public Text i_txtGoogle;

        public GameObject i_objGDPRButton;
        public GDPR m_GDPR;

        public Text i_txtVersion;
        public GameObject i_objRefund;
        public Text i_txtRefund;
        public Text i_txtDone;


        /// <summary>
        /// Endpoint and game id that WaitCheckProcess posts together with the player's user id.
        /// </summary>
        const string url = "http://reward-server.example:33364/VelrovoGameData/GameReward.aspx";
        const string GameID = "YOUR_GAME_ID";
        void Awake()
        {
            Debug.Log("Setting_Awake---------------=========");

            // The true argument includes inactive children, so objects with these names are hidden
            // whether or not they start active.
            Button[] buttons = this.gameObject.GetComponentsInChildren<Button>(true);
            // Matching is by exact GameObject name; a button with none of these names is left as
            // it is.
            for (int i = 0; i < buttons.Length; i++)
            {
                Debug.Log(buttons[i].name + "=====99999999999====-------");

                if ("Button_Save" == buttons[i].name)
                {
                    buttons[i].gameObject.SetActive(false);
                }

                if ("Button_Load" == buttons[i].name)
                {
                    buttons[i].gameObject.SetActive(false);
                }

                if ("Button_Facebook" == buttons[i].name)
                {
                    buttons[i].gameObject.SetActive(false);
                }


                if ("Button_Google" == buttons[i].name)
                {
                    buttons[i].gameObject.SetActive(false);
                }
                if ("Button_Facebook" == buttons[i].name)
                {
                    buttons[i].gameObject.SetActive(false);
                    
                }

                if ("Button_Suppot" == buttons[i].name)
                {
                    buttons[i].gameObject.SetActive(false);
                }

                if ("Button_CheckProcess" == buttons[i].name)
                {
                    buttons[i].gameObject.SetActive(false);
                }

                if ("Button_GDPR" == buttons[i].name)
                {
                    buttons[i].gameObject.SetActive(false);
                }

            }
            // Applies the same name-based hiding to text objects, again including inactive ones.
            Text[] texts = this.gameObject.GetComponentsInChildren<Text>(true);
            for (int i = 0; i < texts.Length; i++)
            {
                Debug.Log(texts[i].name + "=====()()()====-------");

                if ("Text_ver" == texts[i].name)
                {
                    texts[i].gameObject.SetActive(false);
                }

                if ("Text_UserID_Value" == texts[i].name)
                {
                    texts[i].gameObject.SetActive(false);
                }

                if ("Text_UserID" == texts[i].name)
                {
                    texts[i].gameObject.SetActive(false);
                }

            }

            i_txtVersion.text = SharedData.Instance.versionInfo;
            // These two are hidden here by reference, whatever their object names.
            i_objGoogleButton.SetActive(false);
            i_objRefund.SetActive(false);
        }

        public void Open()
        {

            Will_ToAndroid.Setting();
            Debug.Log("Setting_Open---------------=========");
            // Pushed here and popped in Close; CloseForce alone does not pop.
            BackButtonHandler.Instance.Push(this, false);
            this.gameObject.SetActive(true);
            // UpdateUI runs on every Open so texts follow the current language and sound state.
            UpdateUI();
        }

        public void Close()
        {
            Will_ToAndroid.Close();
            Debug.Log("Setting_Close---------------=========");

            // The language picker is closed first when visible so it does not stay open after the
            // settings popup hides.
            if (m_Language.gameObject.activeSelf)
            {
                m_Language.Close();
            }

            BackButtonHandler.Instance.Pop(this);
            // CloseForce only hides the object; it skips the back-button pop and the
            // language-picker close done above.
            CloseForce();
        }

        public void CloseForce()
        {
            Debug.Log("Setting_CloseForce---------------=========");
            this.gameObject.SetActive(false);
        }

        public void OnClick_BackButton()
        {
            Debug.Log("Setting_OnClick_BackButton---------------=========");
            Close();
        }

        public void OnClick_Close()
        {
            Debug.Log("Setting_OnClick_Close---------------=========");
            Close();
        }

        /// <summary>
        /// Re-reads localized strings and sound flags on each call, so it is repeated after every
        /// toggle and after login or logout.
        /// </summary>
        void UpdateUI()
        {
            Debug.Log("Setting_UpdateUI---------------=========");
            this.i_txtTitle.text = LocalizationManager.Instance.GetPhrase("UI", "SETTING_TITLE").Text;
            this.i_txtDone.text = LocalizationManager.Instance.GetPhrase("UI", "SETTING_DO_DONE").Text;

            this.i_txtBGM.text = LocalizationManager.Instance.GetPhrase("UI", "SETTING_BGM_SOUND").Text;
            this.i_objBGMCheck.SetActive(!SoundManager.Instance.IsBGMSound);

            this.i_txtEffect.text = LocalizationManager.Instance.GetPhrase("UI", "SETTING_EFFECT_SOUND").Text;
            this.i_objEffectCheck.SetActive(!SoundManager.Instance.IsEffectSound);

            this.i_txtLanguage.text = LocalizationManager.Instance.GetPhrase("UI", "SETTING_LANGUAGE").Text;
            this.i_txtSuppot.text = LocalizationManager.Instance.GetPhrase("UI", "SETTING_SUPPOT").Text;

            // The GDPR button is shown only when SharedData marks the player's country as a GDPR
            // country.
            i_objGDPRButton.SetActive(SharedData.Instance.isGDPRCountry);
        }

        public void ReStart()
        {
            Debug.Log("Setting_ReStart---------------=========");
            // Loads the scene named Restart; it is used after GDPR consent is withdrawn.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Restart");
        }

        public void OnClick_BGMSound()
        {
            Debug.Log("Setting_OnClick_BGMSound---------------=========");
            SoundManager.Instance.SwitchBGM();
            // Calling UpdateUI after the switch flips the check mark to match the new state.
            UpdateUI();
        }

        public void OnClick_EffectSound()
        {
            Debug.Log("Setting_OnClick_EffectSound---------------=========");
            SoundManager.Instance.SwitchEffectSound();
            UpdateUI();
        }

        public void OnClick_Language()
        {
            Debug.Log("Setting_OnClick_Language---------------=========");
            m_Language.Open();
        }

        public void OnClick_CloudSave()
        {
            Debug.Log("Setting_OnClick_CloudSave---------------=========");
            // The connection indicator stays open until SaveAndLoadData calls back, where it is
            // closed before any message is shown.
            PopupManager.Instance.i_objConnectBilling.Open();

            // The callback picks one of two localized messages by isSuccess and shows it in a
            // titleless ConfirmPopup.
            GameCenterManager.Instance.SaveAndLoadData(true, (bool isSuccess) =>
            {
                PopupManager.Instance.i_objConnectBilling.Close();

                string strMessage = string.Empty;

                if (isSuccess)
                {
                    strMessage = LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_CLOUD_SAVE_SUCCESS").Text;
                }
                else 
                {
                    strMessage = LocalizationManager.Instance.GetPhrase("UI", "CLOUD_LOAD_NO_DATA").Text;
                }

                ConfirmPopup.Instance.Open(string.Empty, strMessage, null);
            });
        }

        public void OnClick_CloudLoad()
        {
            PopupManager.Instance.i_objLoadingIndicator.Open();
            string strMessage = LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_CLOUD_LOAD").Text;
            // The loading indicator opened above is closed by the confirm callback whatever result
            // is chosen.
            ConfirmPopup.Instance.Open(string.Empty, strMessage, (ConfirmPopup.RESULT result) =>
            {
                PopupManager.Instance.i_objLoadingIndicator.Close();
            }, ConfirmPopup.BUTTON_TYPE.CANCEL_OK, true);
        }

        public void OnClick_UserId()
        {

        }

        public void OnClick_Suppot()
        {
            Debug.Log("Setting_OnClick_Suppot---------------=========");
            Debug.Log(EventSystem.current.currentSelectedGameObject?.name + "---------------");

            // Compares exactly against "Korean": that language opens the Korean help page, and any
            // other opens the English one.
            if (string.Compare(LocalizationManager.Instance.Language, "Korean") == 0)
            {
                Application.OpenURL("https://velrovo.zendesk.com/hc/ko");
            }
            else
            {
                Application.OpenURL("https://velrovo.zendesk.com/hc/en-us");
            }
        }

        public void OnClick_CheckProcess()
        {
            Debug.Log(EventSystem.current.currentSelectedGameObject?.name + "---------------");
            Debug.Log("Setting_OnClick_CheckProcess---------------=========");
            // Runs as a coroutine because the server request is awaited with yield.
            StartCoroutine(WaitCheckProcess());
        }
        IEnumerator WaitCheckProcess()
        {
            Debug.Log("Setting_WaitCheckProcess---------------=========");
            PopupManager.Instance.i_objLoadingIndicator.Open();

            // The player's UserID is sent as idx alongside the fixed game id.
            string idx = MyInfo.Instance.UserID;

            WWWForm form = new WWWForm();
            form.AddField("idx", idx);
            form.AddField("gameid", GameID);

            WWW www = new WWW(url, form);
            // Yielding a WWW suspends the coroutine until the request completes or fails.
            yield return www;

            // On a request error only a log is written and no popup is shown, but the indicator
            // still closes below.
            if (!String.IsNullOrEmpty(www.error))
                TLog.Log("Check Process Error : " + www.error);
            else
            {
                string strResult = www.text;
                TLog.Log("Check Process Ok : " + www.text);
            
                // The body is read as an integer count, and zero or less shows the failure popup;
                // for example, "5" shows the success text with 5 filled in and adds 5 peanuts.
                if (int.Parse(strResult) <= 0)
                {
                    ConfirmPopup.Instance.Open(LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_CHECK_PROCESS_FAIL_TITLE").Text, LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_CHECK_PROCESS_FAIL").Text, null);
                }
                else
                {
                    ConfirmPopup.Instance.Open(LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_CHECK_PROCESS_SUCCESS_TITLE").Text,
                          string.Format(LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_CHECK_PROCESS_SUCCESS").Text, strResult),
                          null);

                    // The same response string is converted again, this time to an unsigned count
                    // for Inventory.
                    Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.PEANUT, System.Convert.ToUInt32(strResult));

                }
            }
            // Reached after both the error and the success paths, so the indicator does not stay
            // on screen.
            PopupManager.Instance.i_objLoadingIndicator.Close();
         
        }
        

        public void OnClick_Google()
        {
            Debug.Log("Setting_OnClick_Google---------------=========");
            // Acts as a toggle on Social.localUser.authenticated: if logged in it logs out,
            // otherwise it logs in.
            if (Social.localUser.authenticated)
            {
                GameCenterManager.Instance.PlatformLogout();
                UpdateUI();
            }
            else
            {
                // UpdateUI runs when login calls back, whether or not it succeeded.
                GameCenterManager.Instance.PlatformLogin((bool isSuccess) =>
                {
                    UpdateUI();
                });
            }
        }

        public void OnClick_FacebookPage()
        {
            Debug.Log("Setting_OnClick_FacebookPage---------------=========");
            Application.OpenURL("https://www.facebook.com/velrovoplayen");
        }

        public void OnClick_GDPR()
        {
            Debug.Log("Setting_OnClick_GDPR---------------=========");
            m_GDPR.Open(GDPR.OpenType.Option, (ConfirmPopup.RESULT result)=>
            {
                // Only a CANCEL result withdraws consent: the flag is cleared and the game
                // restarts; other results leave everything as is.
                if(result == ConfirmPopup.RESULT.CANCEL)
                {
                    SharedData.Instance.isGDPRAgreed = false;
                    ReStart();
                }
            });
        }

        public void OnClick_Refund()
        {
            Debug.Log("Setting_OnClick_Refund---------------=========");

            // Offline players get a network message and the restore is never attempted.
            if (!SharedData.Instance.isOnline)
            {
                string strMessage = LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_NETWORK_CONNECT").Text;
                ConfirmPopup.Instance.Open(string.Empty, strMessage, null);
                return;
            }

            PopupManager.Instance.i_objConnectBilling.Open();

            // The billing indicator opened above is closed inside the callback before the result
            // message appears.
            BillingManager.Instance.RestoreTransaction((bool isSuccess) =>
            {
                string strMessage = string.Empty;
                if (isSuccess)
                {
                    strMessage = LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_REFUND_SUCCESS").Text;
                }
                else
                {
                    strMessage = LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_REFUND_FAIL").Text;
                }

                PopupManager.Instance.i_objConnectBilling.Close();
                ConfirmPopup.Instance.Open(string.Empty, strMessage, null);
            });
        }
    }
}
