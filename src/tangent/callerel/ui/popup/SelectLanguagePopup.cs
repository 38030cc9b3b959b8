/*
 * Lets the player pick a display language from the list LocalizationManager provides. Open builds
 * or refreshes one LanguageItem per language and enables the current one. A selection arrives
 * through the static selectLanguageHandler delegate, which each popup subscribes to in Awake and
 * leaves in OnDestroy. Choosing a language highlights that item, stores its text in player
 * preferences under "SelectLanguage" and loads the "Restart" scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using tangent.gamelib.localization;
using tangent.callerel.data;

namespace tangent.callerel.ui.popup
{
    public class SelectLanguagePopup : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        /// <summary>
        /// Static, so whatever invokes it reaches every subscribed popup without needing a
        /// reference to the instance.
        /// </summary>
        public static SelectLanguage selectLanguageHandler;

        public GameObject i_objLanguageHolder;

        public GameObject i_objLanguageItem;

        /// <summary>
        /// Items are created on demand and reused across opens; their positions match the languages
        /// array.
        /// </summary>
        private List<LanguageItem> m_languageList = new List<LanguageItem>();

        public delegate void SelectLanguage(LanguageItem languageItem);

        private void Awake()
        {
            selectLanguageHandler += OnSelectLanguage;
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            selectLanguageHandler -= OnSelectLanguage;
        }

        //
        // Method - Open
        //
        public void Open()
        {
            Debug.Log("SelectLanguagePopup_Open==============");
            BackButtonHandler.Instance.Push(this, false);
            gameObject.SetActive(true);

            SetUI();
        }

        //
        // Method - Close
        //
        public void Close()
        {
            BackButtonHandler.Instance.Pop(this);
            CloseForce();
        }

        // close without popping from BackButton
        public void CloseForce()
        {
            gameObject.SetActive(false);
        }

        //
        // Method - OnClick_BackButton
        //
        public void OnClick_BackButton()
        {
            Close();
        }

        //
        // Method - OnClick listener
        // - 'OnClick_Close' is the click handler for the close button
        //
        public void OnClick_Close()
        {
            Close();
        }

        private void SetUI()
        {
            string[] languages = LocalizationManager.Instance.GetLanguageList();

            // 데이터 개수 보다 LanguageList 가 부족하다면 데이터 개수만큼 개수를 맞추어준다.
            int dataCount = languages.Length;
            int listCount = m_languageList.Count;
            if (listCount < dataCount)
            {
                // Creates only the shortfall, for example 2 existing items and 5 languages give 3
                // new ones; surplus items are never removed here.
                for (int i = 0; i < dataCount - listCount; i++)
                {
                    GameObject item = Instantiate(i_objLanguageItem);
                    item.transform.SetParent(i_objLanguageHolder.transform);
                    // SetParent keeps the world transform by default, so local position and scale
                    // are reset to fit the holder.
                    item.transform.localPosition = Vector3.zero;
                    item.transform.localScale = Vector3.one;

                    LanguageItem li = item.GetComponent<LanguageItem>();
                    m_languageList.Add(li);
                }
            }

            // Loops over the list, not the languages array, so the list must never hold more items
            // than there are languages.
            for (int i = 0; i < m_languageList.Count; i++)
            {
                // The current language's item is enabled and every other one disabled, each
                // labelled with its language string.
                if (string.Compare(LocalizationManager.Instance.Language, languages[i]) == 0)
                {
                    m_languageList[i].SetUI(LanguageItem.State.Enable, languages[i]);
                }
                else
                {
                    m_languageList[i].SetUI(LanguageItem.State.Disable, languages[i]);
                }
            }
        }

        private void OnSelectLanguage(LanguageItem languageItem)
        {
            // Matches by reference; the item is expected to be one of this popup's items, since
            // its index drives the highlight and the language text read below.
            int index = m_languageList.FindIndex(item => item == languageItem);

            for (int i = 0; i < m_languageList.Count; i++)
            {
                if (i == index)
                {
                    m_languageList[i].StateButton(LanguageItem.State.Enable);
                }
                else
                {
                    m_languageList[i].StateButton(LanguageItem.State.Disable);
                }
            }

            for(int i = 0; i < m_languageList.Count; i++)
            {
                Debug.Log(m_languageList[i].currentLanguageText + "****99999****888****");
            }

            string currentLanguageText = m_languageList[index].currentLanguageText;
            Debug.Log("****99999****888****        " + currentLanguageText);
            // Saved before the scene load so the choice is already stored when the Restart scene
            // starts.
            PlayerPrefsManager.Instance.SetString("SelectLanguage", currentLanguageText);
            // Unsubscribes before loading the scene so no further selection reaches this popup;
            // the later removal in OnDestroy then changes nothing.
            selectLanguageHandler -= OnSelectLanguage;
            SceneManager.LoadScene("Restart");
        }

    }
}
