/*
 * Shows or hides a loading overlay; Awake hides it unless Open has already run, and it has no
 * back-button handling.
 */
using UnityEngine;

namespace tangent.callerel.ui.popup
{
    public class LoadingIndicator : MonoBehaviour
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
            Debug.Log("LoadingIndicator===============");
            m_bOpened = true;
            gameObject.SetActive(true);
        }

        public void Close()
        {
            m_bOpened = false;
            gameObject.SetActive(false);
        }
    }
}
