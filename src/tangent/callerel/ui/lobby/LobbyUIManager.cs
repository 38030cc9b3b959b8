/*
 * Runs the lobby screen. Awake hides or disarms certain buttons by name, and Init and OpenLobbyUI
 * reset the main view, force-close the setting, character and store panels, and fill the
 * video-reward widget from the "AdReward_Lobby" config entry. Opening and closing register and
 * unregister the lobby with BackButtonHandler. A back press routed here asks for exit confirmation
 * and quits on OK. OnLobbyMainShow and OnLobbyMainHide toggle the main panel and raise static
 * events that other components subscribe to, such as WeeklyEventReward.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.callerel.resource;
using tangent.callerel.ui.popup;

namespace tangent.callerel.ui.lobby
{
    public class LobbyUIManager : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        // --- Delegate ---
        public delegate void ON_LOBBY_MAIN_SHOW();
        public delegate void ON_LOBBY_MAIN_HIDE();

        // --- Event ---
        public static event ON_LOBBY_MAIN_SHOW Event_OnLobbyMainShow;
        public static event ON_LOBBY_MAIN_HIDE Event_OnLobbyMainHide;

        // --- Object Property ---
        public GameObject i_cvsLobby;
        public GameObject i_objMain;
        public Setting i_objSetting;
        public TabManager i_objRanking;
        public TabManager i_objCharacterSetting;
        public TabManager i_objStore;

        //More Game Canvas
        public Tangent_MoreGameManager m_moreGame;

        // --- Static Property ---
        public static LobbyUIManager Instance;

        // 광고
        public Image i_imgAd;
        public Text i_txtAdCount;
        private const string configKey = "AdReward_Lobby"; // 비디오 보상
        private string[] configValues; // 비디오 보상
        private GameObject buttonFree;

        // --- MonoBehavior ---
        private void Awake()
        {
            Debug.Log( gameObject.name+"=-=-=-=-=-=-=-=-=99999-=-=-=0000-=-=-=" );
            // HideButton only uses the inspector-assigned i_cvsLobby, so it can run before
            // Instance is assigned.
            HideButton();
            Debug.Log( "LobbyUIManager_Awake=============" );
            Instance = this;

            // FindObjectsOfType returns only active objects, so a Canvas_Game that is inactive at
            // this point is not found and its buttons are left as they are.
            GameObject[] objs = (GameObject[])FindObjectsOfType( typeof ( GameObject ) );
            foreach ( GameObject o in objs )
            {
                if(o.transform.parent == null)
                {
                    Debug.Log( o.name + "^^^^^^^^^^^^^^^^" );
                }
                // Only a root object named exactly Canvas_Game qualifies. Its buttons are searched
                // including inactive children, and the MoreGame and FacebookLogin buttons are
                // switched off.
                if ( o.transform.parent == null && "Canvas_Game" == o.name )
                {
                    Button[] buttons = o.GetComponentsInChildren<Button>( true );
                    for ( int i = 0; i < buttons.Length; i++ )
                    {
                        Debug.Log( buttons[ i ].name + "_______********_________" );
                        if ( "Button_MoreGame" == buttons[ i ].name )
                        {
                            buttons[ i ].gameObject.SetActive( false );
                        }

                        if ( "Button_FacebookLogin" == buttons[ i ].name )
                        {
                            buttons[ i ].gameObject.SetActive( false );
                        }
                    }
                }
            }
        }
        public void DataClear()
        {
            Debug.Log( "LobbyUIManager_DataClear=============" );
            // Nulling the events drops every subscriber at once, including handlers other
            // components added only once. Instance then reads null until another Awake assigns it.
            Event_OnLobbyMainHide = null;
            Event_OnLobbyMainShow = null;
            LobbyUIManager.Instance = null;
        }
        public void Init()
        {
            Debug.Log( "LobbyUIManager_Init=============" );
            i_objMain.SetActive( true );

            // CloseForce hides these panels without popping anything from the back-button stack.
            // The ranking panel is not reset here.
            i_objSetting.CloseForce();
            i_objCharacterSetting.CloseForce();
            i_objStore.CloseForce();

            SetAdUI();
        }

        /// <summary>
        /// 게임을 시작합니다.
        /// </summary>
        public void OnClick_StartGame()
        {
            Will_ToAndroid.Play();
            Debug.Log( "LobbyUIManager_OnClick_StartGame=============" );
            UIManager.Instance.StartGame( false );
        }

        /// <summary>
        /// 로비 UI를 닫습니다. 화면 이동으로 백 버튼 핸들러에도 등록 해제합니다.
        /// </summary>
        public void CloseLobbyUI()
        {
            Debug.Log( "LobbyUIManager_CloseLobbyUI=============" );
            // Popping first keeps the back-button stack in step with the hidden canvas.
            // CloseLobbyUIForce alone only deactivates the canvas and leaves this receiver
            // registered.
            BackButtonHandler.Instance.Pop( this );
            CloseLobbyUIForce();
        }
        public void CloseLobbyUIForce()
        {
            Debug.Log( "LobbyUIManager_CloseLobbyUIForce=============" );
            i_cvsLobby.SetActive( false );
        }

        /// <summary>
        /// 현재 로비 UI의 백 버튼 핸들러를 호출합니다.
        /// </summary>
        public void OnClick_BackButton()
        {
            Debug.Log( "LobbyUIManager_OnClick_BackButton=============" );
            // As the lobby's back-button receiver, this closes nothing itself; it asks whether to
            // exit, with OnClose_ConfirmExitPopup as the callback.
            ConfirmPopup.Instance.Open( LocalizationManager.Instance.GetPhrase( "UI" , "EXIT_TITLE" ).Text , LocalizationManager.Instance.GetPhrase( "UI" , "EXIT_ASK" ).Text ,
                new ConfirmPopup.ON_CLOSE_CONFIRMPOPUP( OnClose_ConfirmExitPopup ) , ConfirmPopup.BUTTON_TYPE.Exit );
        }

        public void OnClose_ConfirmExitPopup( ConfirmPopup.RESULT eResult )
        {
            Debug.Log( "LobbyUIManager_OnClose_ConfirmExitPopup=============" );
            // Only an OK result quits; any other result leaves the lobby as it is.
            if ( ConfirmPopup.RESULT.OK == eResult )
            {
                Application.Quit();
            }
        }

        /// <summary>
        /// 로비 UI를 오픈합니다. 이전 씬에서 다시 돌아온 상황입니다.
        /// </summary>
        public void OpenLobbyUI()
        {
            Debug.Log( "LobbyUIManager_OpenLobbyUI=============" );
            // The lobby is pushed, activated and then reset through Init, so every return to the
            // lobby starts from the main view with the side panels closed.
            BackButtonHandler.Instance.Push( this , false );
            i_cvsLobby.SetActive( true );
            Init();
        }

        /// <summary>
        /// 로비 메인 화면을 노출합니다.
        /// </summary>
        public void OnLobbyMainShow()
        {
            Debug.Log( "LobbyUIManager_OnLobbyMainShow=============" );
            i_objMain.SetActive( true );

            // An event with no subscribers is null, and invoking it would throw.
            if ( null != Event_OnLobbyMainShow )
            {
                Event_OnLobbyMainShow();
            }
        }
        public void MoreGame()
        {
            Will_ToAndroid.MoreGame();
        }
        public void Privacy()
        {
            Will_ToAndroid.Privacy();
        }

        /// <summary>
        /// 로비 내부 기능 수행을 위해 로비 메인을 숨깁니다.
        /// </summary>
        public void OnLobbyMainHide()
        {
            Debug.Log( "LobbyUIManager_OnLobbyMainHide=============" );
            i_objMain.SetActive( false );

            if ( null != Event_OnLobbyMainHide )
            {
                Event_OnLobbyMainHide();
            }
        }

        public void OnClick_MoreGameOpen()
        {
            Debug.Log( "LobbyUIManager_OnClick_MoreGameOpen=============" );
            // When offline, a notice with an empty title and no close callback is shown, and the
            // more-games canvas stays closed.
            if ( false == SharedData.Instance.isOnline )
            {
                ConfirmPopup.Instance.Open( string.Empty , LocalizationManager.Instance.GetPhrase( "UI" , "NOTIFY_NETWORK_CONNECT" ).Text , null , ConfirmPopup.BUTTON_TYPE.OK ); // 안내창을 노출한다.
                return;
            }

            m_moreGame.Open();
        }

        /// <summary>
        /// 상단 메인 버튼, 퍼블리셔 페이지를 호출합니다.
        /// </summary>
        public void OnClick_VelrovoCallshop()
        {
            Debug.Log( "LobbyUIManager_OnClick_VelrovoCallshop=============" );
            try
            {
                AndroidJavaClass uriClass = new AndroidJavaClass( "android.net.Uri" );
                AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>( "parse" , "http://play.google.com/store/apps/dev?id=DEVELOPER_ID_PLACEHOLDER" );

                AndroidJavaObject intentObject = new AndroidJavaObject( "android.content.Intent" , "android.intent.action.VIEW" , uriObject );

                AndroidJavaObject PackageManagerObj = AndroidUtil.Activity.Call<AndroidJavaObject>( "getPackageManager" );

                // getApplicationInfo throws when the store package is missing, which sends control
                // to the catch block. When the package is present, the plain VIEW intent is
                // replaced by the store's launch intent carrying VIEW, BROWSABLE and the same URI,
                // so the page opens in the store app.
                AndroidJavaObject AppInfo = PackageManagerObj.Call<AndroidJavaObject>( "getApplicationInfo" , "com.android.vending" , 0 );
                if ( AppInfo.Get<string>( "packageName" ).Equals( "com.android.vending" ) )
                {
                    intentObject = PackageManagerObj.Call<AndroidJavaObject>( "getLaunchIntentForPackage" , "com.android.vending" );
                    intentObject.Call<AndroidJavaObject>( "setAction" , "android.intent.action.VIEW" );
                    intentObject.Call<AndroidJavaObject>( "addCategory" , "android.intent.category.BROWSABLE" );
                    intentObject.Call<AndroidJavaObject>( "setData" , uriObject );
                }

                AndroidUtil.Activity.Call( "startActivity" , intentObject );
            }
            catch ( System.Exception e )
            {
                // Any exception from the interop calls falls back to opening the same address with
                // Application.OpenURL.
                Debug.Log( e.ToString() );
                Application.OpenURL( "http://play.google.com/store/apps/dev?id=DEVELOPER_ID_PLACEHOLDER" );
            }
        }

        // 광고
        private void SetAdUI()
        {
            Debug.Log( "LobbyUIManager_SetAdUI=============" );
            // The config value is split on ':' into an ITEM_PREDEFINED_ID name and a count; for
            // example, "X:30" shows X's icon and "x30". Enum.Parse throws on an unknown name, and
            // a value without ':' has no index 1.
            configValues = EtcConfigManager.Instance.GetString( configKey ).Split( ':' );
            i_imgAd.sprite = ItemDataManager.Instance.GetById( (ITEM_PREDEFINED_ID)System.Enum.Parse( typeof( ITEM_PREDEFINED_ID ) , configValues[ 0 ] ) ).IconSprite;
            i_txtAdCount.text = string.Format( "x{0}" , configValues[ 1 ] );
        }
        public void OnClick_AdRewardVideo() // 보상 버튼 눌렀을때 사용
        {
            Debug.Log( "LobbyUIManager_OnClick_AdRewardVideo=============" );
            Debug.Log( EventSystem.current.currentSelectedGameObject?.name + "---------------" );
            // The using blocks dispose the Java references after calling ShowVideo. The reward is
            // granted later in videoCallBack, not here.
            using ( AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
            {
                using ( AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>( "currentActivity" ) )
                {
                    jo.Call( "ShowVideo" , ( "30_Coins" ) );
                }
            }
        }
        public void videoCallBack()
        {
            // The config is read again instead of reusing configValues, so the reward follows the
            // current entry even if SetAdUI has not run.
            configValues = EtcConfigManager.Instance.GetString( configKey ).Split( ':' );
            Debug.Log( "videoCallBack==" + configValues );
            ITEM_PREDEFINED_ID eId = (ITEM_PREDEFINED_ID)System.Enum.Parse( typeof( ITEM_PREDEFINED_ID ) , configValues[ 0 ] );
            Debug.Log( "videoCallBack==" + eId );
            // The inventory and the popup parse the same field, so the popup shows exactly the
            // amount that was added.
            Inventory.Instance.AddItem( eId , long.Parse( configValues[ 1 ] ) ); // 데이터에 보상 추가 한다.

            PopupManager.Instance.i_objADRewardPopup.Open( eId , long.Parse( configValues[ 1 ] ) , null ); // 팝업창 띄워 아이템 얻었으니 눌러서 닫으라고 말한다.
        }
        public void videoCallBackFail()
        {

        }

        public void HideButton()
        {
            Button[] buttons = i_cvsLobby.GetComponentsInChildren<Button>( true );
            for ( int i = 0; i < buttons.Length; i++ )
            {
                Debug.Log( buttons[ i ].name + "==============&&&&&&&&&&&&&===" );
                if ( "Button_MoreGame" == buttons[ i ].name )
                {
                    buttons[ i ].gameObject.SetActive( false );
                }

                if ( "Button_Leaderboards" == buttons[ i ].name )
                {
                    buttons[ i ].gameObject.SetActive( false );
                }

                if ( "Button_GoogleController" == buttons[ i ].name )
                {
                    buttons[ i ].gameObject.SetActive( false );
                }
                if ( "Button_iOSController" == buttons[ i ].name )
                {
                    buttons[ i ].gameObject.SetActive( false );
                }
                if ( "Button_Skip_AD" == buttons[ i ].name )
                {
                    buttons[ i ].gameObject.SetActive( false );
                }
                if ( "Button_Free" == buttons[ i ].name )
                {
                    // Button_Free is not hidden; only its GameObject is kept in buttonFree.
                    buttonFree = buttons[ i ].gameObject;
                }

                if("Dia" == buttons[i].name)
                {
                    // For Dia and Coin, only the Button components on the object and its active
                    // children are destroyed, so the objects stay visible but stop reacting to
                    // clicks. Destroy takes effect at the end of the frame, so the outer array
                    // stays usable during the loop.
                    Button[] buttonInsideChild = buttons[ i ].GetComponentsInChildren<Button>();
                    foreach(Button button in buttonInsideChild)
                    {
                        Destroy( button );
                    }
                }
                if("Coin" == buttons[i].name )
                {
                    Button[] buttonInsideChild = buttons[ i ].GetComponentsInChildren<Button>();
                    foreach(Button button in buttonInsideChild)
                    {
                        Destroy( button );
                    }
                }
            }
        }
    }
}
