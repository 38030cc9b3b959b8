/*
 * A plain overlay that is shown and hidden on request; it is never pushed onto the back-button
 * stack, so the back key does not reach it, and Awake hides it unless Open has already run.
 */
using UnityEngine;

namespace tangent.callerel.ui.popup
{
    public class ConnectBilling : MonoBehaviour
    {
        private bool m_bOpened;

        void Awake()
        {
            if (!m_bOpened)
                gameObject.SetActive(false);
        }

        public void Open()
        {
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
