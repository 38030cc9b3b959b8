/*
 * A dismissable overlay. Open shows it and registers it with BackButtonHandler, and either a back
 * press or a left mouse press or touch anywhere closes it and pops it again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby
{
    public class UITestLayer : MonoBehaviour , BackButtonHandler.IBackButtonReceiver
    {
        private bool m_bActivateTouch;
        private bool m_isOpened = false;

        public void Open()
        {
            Debug.Log( "UITestLayer_Open=================" );
            // m_isOpened stops repeated Open calls from pushing the layer twice.
            if ( !m_isOpened )
            {
                this.gameObject.SetActive( true );
                BackButtonHandler.Instance.Push( this , false );
                m_bActivateTouch = true;
                m_isOpened = true;

                Debug.Log( "UITestLayer::Opened" );
            }          
        }
        private void Close()
        {
            // Close does nothing unless touch is active; Open turns touch on.
            if ( !m_bActivateTouch )
            {
                return;
            }

            BackButtonHandler.Instance.Pop( this );
            this.gameObject.SetActive( false );
            m_isOpened = false;
            Debug.Log( "UITestLayer::Closed" );
        }

        // --- Setter & Getter ---
        public void EnableTouch()
        {
            m_bActivateTouch = true;
        }
        private void DisableTouch()
        {
            m_bActivateTouch = false;
        }

        // --- BackButtonHandler ---
        public void OnClick_BackButton()
        {
            Close();
        }

        // --- Update ---
        private void Update()
        {
            // Update runs only while the layer is active, so presses after it is hidden do not
            // reach Close.
            if ( Input.GetMouseButtonDown( 0 ) )
            {
                Close();
            }
        }
    }
}
