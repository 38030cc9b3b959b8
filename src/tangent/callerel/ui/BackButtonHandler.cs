/*
 * Routes the device back key to whichever UI element most recently registered for it. The popups
 * in this document push themselves when they open and pop themselves when they close. On Escape,
 * Back peeks at the top receiver and calls its OnClick_BackButton, which in those popups ends in
 * the receiver's own Pop. Push and Pop also toggle the lobby main view: it shows when the lobby
 * manager reaches the top and hides when something covers it. The stack belongs to the instance
 * held in the static Instance, and DataClear empties it and releases Instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace tangent.callerel.ui
{
    public class BackButtonHandler : MonoBehaviour
    {
        /// <summary>
        /// The popups here implement this by closing themselves, and that close pops them from the
        /// stack.
        /// </summary>
        public interface IBackButtonReceiver
        {
            void OnClick_BackButton();
        }

        /// <summary>
        /// Only the first instance to wake is kept. DataClear sets it back to null so that a later
        /// Awake can take over.
        /// </summary>
        public static BackButtonHandler Instance;

        /// <summary>
        /// The top entry is the only receiver the back key reaches.
        /// </summary>
        Stack<IBackButtonReceiver> m_stackReceiver;

        void Awake()
        {
            Debug.Log("BackButtonHandler_Awake===============");
            if (Instance == null)
            {
                Instance = this;
            }

            m_stackReceiver = new Stack<IBackButtonReceiver>();
        }

        // Update is called once per frame
        void Update()
        {
            // The device back key arrives as Escape.
            if (Input.GetKeyDown(KeyCode.Escape))
                Back();
        }

        public void DataClear()
        {
            Debug.Log("BackButtonHandler_DataClear===============");
            m_stackReceiver.Clear();
            Instance = null;
        }

        void Back()
        {
            Debug.Log("BackButtonHandler_Back===============");
            // The back key is ignored entirely on the ReLogin scene.
            if (Util.CheckCurrentScene("ReLogin"))
                return;

            // Nothing on screen takes the back key when the stack is empty (as in Loading).
            if (m_stackReceiver.Count == 0)
                return;

            // This uses Peek rather than Pop because the receiver removes itself through its own
            // close path; popping here would remove it twice.
            var objReceiver = m_stackReceiver.Peek();
            Debug.LogError(objReceiver);

            objReceiver.OnClick_BackButton();
        }

        public void Push(IBackButtonReceiver objReceiver, bool isPrevClose = false)
        {
            Debug.Log("BackButtonHandler_Push===============");
            // With one entry or none, the previous receiver is left alone. For example, with
            // [Lobby, Store] and isPrevClose set, Store's handler closes and pops it, and Pop
            // re-shows the lobby view. The branch below then hides the view again before the new
            // receiver is pushed, leaving [Lobby, new].
            if (isPrevClose == true && m_stackReceiver.Count > 1)

            {
                    Debug.Log("BackButtonHandler_Push===============000");
                    var objPrevReceiver = m_stackReceiver.Peek();
                    objPrevReceiver.OnClick_BackButton();
            }

            if (objReceiver is lobby.LobbyUIManager)
            {
                Debug.Log("BackButtonHandler_Push===============111");
                lobby.LobbyUIManager.Instance.OnLobbyMainShow();
            }
            else if (m_stackReceiver.Count > 0 && m_stackReceiver.Peek() is lobby.LobbyUIManager)
            {
                Debug.Log("BackButtonHandler_Push===============222");
                lobby.LobbyUIManager.Instance.OnLobbyMainHide();
            }

            Debug.Log("BackButtonHandler_Push===============333");
            m_stackReceiver.Push(objReceiver);
        }

        public void Pop(IBackButtonReceiver objReceiver)
        {
            Debug.Log("BackButtonHandler_Pop===============");
            if (objReceiver is lobby.LobbyUIManager)
            {
                lobby.LobbyUIManager.Instance.OnLobbyMainHide();
                if (m_stackReceiver.Count > 0)
                {
                    // Closing the lobby unwinds the whole stack: non-lobby receivers are asked to
                    // close themselves, which pops them through their own Close, and lobby entries
                    // are popped directly. Runs once per entry counted at the start. A receiver's
                    // own Pop re-shows the lobby main view, so it is hidden again afterwards.
                    for (int i = m_stackReceiver.Count; i > 0; i--)
                    {
                        if (!(m_stackReceiver.Peek() is lobby.LobbyUIManager))
                            m_stackReceiver.Peek().OnClick_BackButton();
                        else
                            m_stackReceiver.Pop();
                    }
                    lobby.LobbyUIManager.Instance.OnLobbyMainHide();
                    return;
                }
            }

            // The check compares by reference. A mismatch logs an error and pauses the editor, but
            // the top entry is still popped below, whichever entry it is.
            if (m_stackReceiver.Peek() != objReceiver)
            {
                Debug.LogError("Wrong Receiver!");
                Debug.Break();
            }

            CheckStackEmpty();
            m_stackReceiver.Pop();

            // Re-shows the lobby main view once the lobby manager is uncovered again.
            if (m_stackReceiver.Count > 0 && m_stackReceiver.Peek() is lobby.LobbyUIManager)
                lobby.LobbyUIManager.Instance.OnLobbyMainShow();
            
        }

        void CheckStackEmpty()
        {
            Debug.Log("BackButtonHandler_CheckStackEmpty===============");
            if (m_stackReceiver.Count == 0)
            {
                Debug.LogError("BackButtonReceiver Stack is empty");
                Debug.Break();
            }
        }
    }
}
