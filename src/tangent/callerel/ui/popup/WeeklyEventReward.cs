/*
 * Shows the reward popup for a completed weekly event, offering to open the reward boxes now or
 * raise the challenge for more boxes. Open stores the week number and raise count, registers with
 * BackButtonHandler, fills both options from WeeklyEventManager and reveals the choice menu after
 * a delay; an incomplete event closes at once. While the popup is active, Update compares the
 * stored week with the manager's current week to switch to the expired layout and refreshes the
 * remaining time. Opening now queues common mystery boxes and hides this popup until the
 * mystery-box popup reports that it has closed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.resource;
using tangent.callerel.sound;
using tangent.callerel.ui.game;
using tangent.callerel.ui.lobby;

namespace tangent.callerel.ui.popup
{
    public class WeeklyEventReward : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        // --- Delegate ---
        public delegate void ONCLOSE();

        public float i_fDelayShowMenu = 2f;
        [Space]
        public GameObject i_objChoiceMenu;
        public GameObject i_objRaise;
        [Space]
        public Text i_txtRewardCount_OpenNow;
        public Text i_txtDescription_OpenNow;        
        [Space]
        public Text i_txtRemainTime;
        [Space]
        public Text i_txtRewardCount_Raise;
        public Text i_txtDescription_Raise;

        // --- Members ---
        private ONCLOSE m_fnOnClose;
        private bool m_bInit = false;
        private bool m_bOpened = false;
        private int m_nWeekNumber;
        private int m_nRaiseCount;
        private bool m_bUpdateUI_Expire = false;

        // --- MonoBehaviour ---
        private void Awake()
        {
            // Open sets m_bOpened before SetActive(true), so an Awake triggered by Open keeps the
            // popup visible, while an Awake from any other activation hides it.
            if ( !m_bOpened )
            {
                gameObject.SetActive( false );
            }
        }
        private void OnDestroy()
        {
            // Removes the StopEffect handlers added in Open so the static events no longer
            // reference this destroyed object.
            LobbyUIManager.Event_OnLobbyMainShow -= new LobbyUIManager.ON_LOBBY_MAIN_SHOW( StopEffect );
            GameUIManager.OnStartRunning -= new GameUIManager.ON_START_RUNNING( StopEffect );
        }
        
        /// <summary>
        /// 팝업 창을 오픈합니다.
        /// </summary>
        /// <param name="fnOnClose">팝업창 닫혔을 때 콜백</param>
        public void Open( bool bCompleteWeeklyEvent , int nWeekNumber , int nRaiseCount , ONCLOSE fnOnClose = null )
        {
            Debug.Log("WeeklyEventReward_Open================");
            // The lobby and running events are subscribed only once per instance, so repeated Open
            // calls do not stack StopEffect handlers. OnDestroy unsubscribes them.
            if ( !m_bInit )
            {
                LobbyUIManager.Event_OnLobbyMainShow += new LobbyUIManager.ON_LOBBY_MAIN_SHOW( StopEffect );
                GameUIManager.OnStartRunning += new GameUIManager.ON_START_RUNNING( StopEffect );

                m_bInit = true;
            }
            // The callback and week data are overwritten on each Open, and the expire flag is
            // reset for the new week.
            m_fnOnClose = fnOnClose;
            m_nWeekNumber = nWeekNumber;
            m_nRaiseCount = nRaiseCount;
            m_bUpdateUI_Expire = false;

            m_bOpened = true;
            gameObject.SetActive( true );

            BackButtonHandler.Instance.Push( this , false ); // 현재 창을 백 버튼 핸들러에 등록합니다.

            Init( bCompleteWeeklyEvent );

            SoundManager.Instance.PlayEffect( SoundManager.EFFECT.Tada );
        }
        private void StopEffect()
        {
            // Stops the Tada effect started in Open when the lobby main view shows or a run
            // starts.
            SoundManager.Instance.StopEffect( SoundManager.EFFECT.Tada );
        }
        private void Hide()
        {
            // Hide only deactivates the popup; it stays on the back-button stack and keeps its
            // close callback until Close.
            gameObject.SetActive( false );
        }
        /// <summary>
        /// 팝업 창을 닫습니다.
        /// </summary>
        private void Close()
        {
            m_bOpened = false;

            BackButtonHandler.Instance.Pop( this );
            gameObject.SetActive( false );

            // The callback is cleared after it runs, so a later Close does not call it a second
            // time.
            if ( null != m_fnOnClose )
            {
                m_fnOnClose();
                m_fnOnClose = null;
            }
        }

        // --- BackButtonHandler.IBackButtonReceiver --
        public void OnClick_BackButton()
        {

        }

        // --- Method ---
        private void CheckExpire()
        {
            if ( IsExpire() )
            {
                UpdateUI_ChangeWeekNumber();
            }
        }
        private bool IsExpire()
        {
            // Expired means the manager's current week, with its expiry check, no longer equals
            // the week passed to Open.
            return !( WeeklyEventManager.Instance.CurrentWeekNumber_WithExpireCheck == m_nWeekNumber );
        }

        /// <summary>
        /// 팝업 창을 초기화 합니다. 정보를 설정합니다.
        /// </summary>
        private void Init( bool bCompleteWeeklyEvent )
        {
            // An incomplete event goes straight to Close, which pops the back-button entry and
            // runs the close callback.
            if ( false == bCompleteWeeklyEvent )
            {
                Close(); // 만약 완료하지 못했으면 보상을 노출하지 않는다.
                return;
            }
            Init_OpenNow();
            Init_Raise();

            WaitAndShowMenu(); // 딜레이 이후 메뉴를 보여줍니다.
        }
        private void Init_OpenNow()
        {
            i_txtRewardCount_OpenNow.text = string.Format( "x{0}" , WeeklyEventManager.Instance.GetRewardBoxCount( m_nRaiseCount ) );
            i_txtDescription_OpenNow.text = "No More Challenge";
        }
        private void Init_Raise()
        {
            i_objRaise.SetActive( true );
            // The raise option shows figures for m_nRaiseCount + 1, the level a raise would reach;
            // the open-now option uses the current count.
            i_txtRewardCount_Raise.text = string.Format( "x{0}" , WeeklyEventManager.Instance.GetRewardBoxCount( m_nRaiseCount + 1 ) );

            i_txtDescription_Raise.text = string.Format( "I can pick up {0} more items in this week" , WeeklyEventManager.Instance.GetTargetItemCount_AddedByRaise( m_nRaiseCount + 1 ) );
        }

        /// <summary>
        /// 잠시 쉬었다가 메뉴를 노출합니다.
        /// </summary>
        private void WaitAndShowMenu()
        {
            i_objChoiceMenu.SetActive( false );
            StartCoroutine( Play_WaitAndShowMenu() );
        }
        private IEnumerator Play_WaitAndShowMenu()
        {
            // WaitForSeconds uses scaled time, and the coroutine stops if the object is
            // deactivated first.
            yield return new WaitForSeconds( i_fDelayShowMenu ); // n초 쉬었다가

            ShowMenu();
        }
        private void ShowMenu()
        {
            i_objChoiceMenu.SetActive( true );
        }

        // --- Update Method ---
        private void Update()
        {
            CheckExpire();

            UpdateUI_RemainTime();
        }
        private void UpdateUI_RemainTime()
        {
            if ( IsExpire() )
            {
                return;
            }
            System.TimeSpan ts = WeeklyEventManager.Instance.RemainTime;

            string strContent = string.Empty;
            // At one day or more, only whole days are shown, truncated, so 2.7 days gives "2 days
            // left". Below one day, the text uses two-digit fields, so 5 h 3 min 9 s gives
            // 05:03:09.
            if ( 1 <= ts.TotalDays )
            {
                strContent = string.Format( "{0} days left" , ( (long)ts.TotalDays ).ToString() );
            }
            else
            {
                strContent = string.Format( "{0:00}:{1:00}:{2:00}" , ts.Hours , ts.Minutes , ts.Seconds );
            }
            i_txtRemainTime.text = strContent;
        }

        /// <summary>
        /// 주간 이벤트가 만료되었을 때 내부 UI를 변경합니다.
        /// </summary>
        private void UpdateUI_ChangeWeekNumber()
        {
            if ( m_bUpdateUI_Expire )
            {
                return;
            }
            // Removes the raise option and changes the open-now text, leaving opening the boxes as
            // the only choice.
            i_objRaise.SetActive( false );
            i_txtDescription_OpenNow.text = "Congratulation!";
        }

        // --- Event ---
        public void OnClick_OpenNow()
        {
            OpenNow();
        }
        public void OnClick_Raise()
        {
            // The raise is sent to the manager before closing; no boxes are granted on this path.
            WeeklyEventManager.Instance.Raise();
            Close();
        }

        // --- Method ---
        /// <summary>
        /// 보상으로 미스터리 박스를 얻습니다.
        /// </summary>
        private void OpenNow()
        {
            // One common mystery box is queued per reward box: a count of 3 pushes three boxes,
            // and 0 pushes none.
            for ( int i = WeeklyEventManager.Instance.GetRewardBoxCount( m_nRaiseCount ); i > 0; i-- )
            {
                MysteryBoxManager.Instance.PushMysteryBox( MysteryBoxManager.MysteryBoxType.COMMON );
            }

            // Hide is used instead of Close so the popup and its callback stay alive;
            // OnClose_MysteryBox closes it once the mystery-box popup finishes.
            Hide();
            PopupManager.Instance.i_objOpenMysteryBox.Open( OnClose_MysteryBox );
        }
        public void OnClose_MysteryBox()
        {
            Close();
        }
    }
}
