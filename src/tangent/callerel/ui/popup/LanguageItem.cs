/*
 * One entry in the language list: SetUI shows the enabled or disabled button and labels both with
 * the language's localized name, and OnClick_Select asks for confirmation before passing this item
 * to SelectLanguagePopup.selectLanguageHandler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.data;

namespace tangent.callerel.ui.popup
{
    public class LanguageItem : MonoBehaviour
    {
        public enum State
        {
            Enable,
            Disable
        }
        public GameObject i_objEnable;
        public Text i_txtEnable;
        public GameObject i_objDisable;
        public Text i_txtDisable;
        /// <summary>
        /// Holds the raw key given to SetUI; that key, not the localized name, fills the
        /// placeholder of the confirm message.
        /// </summary>
        public string currentLanguageText;

        public void SetUI(State state, string strLanguage)
        {
            StateButton(state);

            currentLanguageText = strLanguage;
            string strLanguageName = LocalizationManager.Instance.GetPhrase_Language("UI", "SETTING_LANGUAGE", strLanguage).Text;
            i_txtDisable.text = i_txtEnable.text = strLanguageName;
        }

        public void OnClick_Select()
        {
            ConfirmPopup.Instance.Open(
                "NOTICE",
                String.Format(LocalizationManager.Instance.GetPhrase("UI", "SETTING_LANGUAGE_SELECT_CONFIRM").Text, currentLanguageText),
                (ConfirmPopup.RESULT result) =>
                {
                    // Only OK calls the handler; Cancel leaves the current language in place.
                    if (result == ConfirmPopup.RESULT.OK)
                    {
                        SelectLanguagePopup.selectLanguageHandler(this);
                    }
                },
                ConfirmPopup.BUTTON_TYPE.CANCEL_OK);
        }

        public void StateButton(State state)
        {
            // Exactly one of the two button objects is active at a time.
            bool bEnable = state == State.Enable;
            i_objEnable.SetActive(bEnable);
            i_objDisable.SetActive(!bEnable);
        }
    }
}
