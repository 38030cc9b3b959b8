/*
 * TabManager shows a panel of TabWindow pages with at most one page open at a time, and TabButton
 * toggles the Button on its own object as pages open and close. Opening a manager pushes it on
 * BackButtonHandler and opens a page by index. Close pops it and closes every page through
 * OpenTab(null). CloseForce skips the pop, for callers that reset panels without touching the
 * back-button stack.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby
{
    public class TabButton : MonoBehaviour
    {
        public void Enable()
        {
            SetEnable( true );
        }
        public void Disable()
        {
            SetEnable( false );
        }
        private void SetEnable(bool bEnable)
        {
            // Requires a Button on the same GameObject, which is looked up on each call.
            GetComponent<Button>().interactable = bEnable;
        }
    }

    // 탭 윈도우(낱개)를 한 가지씩만 활성화 시키는 용도의 매니저
    public class TabManager : MonoBehaviour , BackButtonHandler.IBackButtonReceiver
    {
        // --- Unity Property ---
        public List<TabWindow> i_listTabWindow;

        // --- Member ---
        int i = 0;

        // --- Method ---
        /// <summary>
        /// 탭 매니저를 오픈합니다. 그리고 탭 0으로 설정합니다.
        /// </summary>
        public void Open( bool isPrevClose = false)
        {
            Will_ToAndroid.CharacterOpen();
            Debug.Log( gameObject.name + "===TabManager_Open01------------" );
            Debug.Log( UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject?.name+"------()()()---------"+i );
            // The manager is registered before it is activated. This overload always starts on tab
            // 0 and is the only one that calls Will_ToAndroid.CharacterOpen.
            BackButtonHandler.Instance.Push( this, isPrevClose );
            this.gameObject.SetActive( true );
            OpenTab( 0 );
        }
        public void Open(int nTabIndex, bool isPrevClose = false)
        {
            Debug.Log( gameObject.name + "===TabManager_Open02------------" );
            Debug.Log( UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject?.name + "------()()()---------" +nTabIndex );

            BackButtonHandler.Instance.Push( this, isPrevClose );
            this.gameObject.SetActive( true );
            OpenTab( nTabIndex );
        }

        /// <summary>
        /// 탭 매니저를 닫습니다. 내부 탭을 전부 닫고 백 버튼 핸들러에 등록 해제합니다.
        /// </summary>
        public void Close()
        {
            Debug.Log( gameObject.name + "TabManager_Close------------" );
            // This Pop must match the Push done in Open. CloseForce alone hides the panel but
            // leaves it on the stack.
            BackButtonHandler.Instance.Pop(this );
            CloseForce();
        }
        public void CloseForce()
        {
            Debug.Log( gameObject.name + "===TabManager_CloseForce------------" );
            CloseAll();
            this.gameObject.SetActive( false );
        }

        /// <summary>
        /// 백 버튼 핸들러에 의해 닫히는 함수
        /// </summary>
        public void OnClick_BackButton()
        {
            Debug.Log( gameObject.name + "===TabManager_OnClick_BackButton------------" );
            Close();
        }
        /// <summary>
        /// UI에서 닫을 때
        /// </summary>
        public void OnClick_Close()
        {       
            Will_ToAndroid.Close();
            Debug.Log( gameObject.name + "===TabManager_OnClick_Close------------" );
            Close();
        }

        /// <summary>
        /// 인자로 넘겨진 TabWindow만 오픈합니다.
        /// </summary>
        public void OpenTab( TabWindow objOpen )
        {
            Debug.Log( gameObject.name + "===TabManager_OpenTab01------------" );
            TabWindow objTabOpen = null;

            // Every other tab gets Close even when it is already closed, which re-enables its
            // button. If objOpen is null or not in the list, all tabs end up closed and none
            // opens.
            foreach ( TabWindow objTab in i_listTabWindow )
            {
                if ( objTab == objOpen )
                {
                    objTabOpen = objTab;
                }
                else
                {
                    objTab.Close();
                }
            }
            if ( null != objTabOpen )
            {
                Will_ToAndroid.OpenTab();
                objTabOpen.Open();
            }
        }
        public void OpenTab(int nTabIndex)
        {
            Debug.Log( gameObject.name + "===TabManager_OpenTab02------------" );
            // An index outside the list throws ArgumentOutOfRangeException.
            OpenTab( i_listTabWindow[nTabIndex] );
        }

        /// <summary>
        /// 모든 탭 윈도우를 닫습니다.
        /// </summary>
        public void CloseAll()
        {
            Debug.Log( gameObject.name + "===TabManager_CloseAll------------" );
            // No tab equals null, so this closes every page and opens none.
            OpenTab( null );
        }
    }
}
