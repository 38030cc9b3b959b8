/*
 * Drives the switch between lobby and game screens and passes reward-video requests to the Android
 * activity. Start activates the popup canvas and enters the lobby. StartGame resets game data and
 * swaps the lobby UI for the game UI; a restart keeps the game UI and only restarts it. Finished
 * runs reach GameDataManager through the static GameUIManager.OnFinishRunning event subscribed in
 * Awake. An ad request stores one pending callback, which videoCallBack or videoCallBackFail
 * consumes once.
 */
using tangent.gamelib;
using tangent.callerel.data;
using tangent.callerel.ui.game;
using tangent.callerel.ui.lobby;
using UnityEngine;
using tangent.callerel.ui.popup;
using System.Collections;
using tangent.callerel.sound;
using tangent.callerel.item;
using System;
using tangent.gamelib.localization;

namespace tangent.callerel.ui
{
    public class UIManager : MonoBehaviour
    {
        public Transform i_tfmTom;
        public GameObject i_cvsPopup;

        public delegate void ON_START_LOBBY();
        /// <summary>
        /// Raised at the end of each StartLobby, after the lobby UI opens. DataClear drops every
        /// subscriber.
        /// </summary>
        public static event ON_START_LOBBY OnStartLobby;

        public static UIManager Instance;
        private void Awake()
        {
            Debug.Log("UIManager_Awake==============");
            Instance = this;
            // Subscribed on each Awake, so a finished run reaches FinishGame through this
            // instance.
            GameUIManager.OnFinishRunning += OnFinishRunning;
        }

        // Start is called before the first frame update
        void Start()
        {
            Debug.Log("UIManager_Start==============");
            i_cvsPopup.SetActive(true);
            StartLobby();
        }

        public void DataClear()
        {
            Debug.Log("UIManager_DataClear==============");
            OnStartLobby = null;
            Instance = null;
        }

        public void StartLobby()
        {
            Debug.Log("UIManager_StartLobby==============");
            // The game UI closes before the lobby opens. Subscribers and the task manager are told
            // only after the lobby UI is open.
            GameUIManager.Instance.CloseGameUI();
            LobbyUIManager.Instance.OpenLobbyUI();

            if (OnStartLobby != null)
                OnStartLobby();
            UserTaskManager.Instance.OnEnterLobby();
        }

        public void StartGame(bool bRestart = false)
        {
            Debug.Log("UIManager_StartGame==============");
            // Game data is reset on both paths, before GameUIManager starts the run.
            GameDataManager.Instance.NewGame();

            // A restart skips the swap from lobby UI to game UI and only calls
            // GameUIManager.StartGame with true.
            if (!bRestart)
            {
                LobbyUIManager.Instance.CloseLobbyUI();
                GameUIManager.Instance.OpenGameUI();
            }
            GameUIManager.Instance.StartGame(bRestart);
        }

        public void OnFinishRunning()
        {
            Debug.Log("UIManager_OnFinishRunning==============");
            GameDataManager.Instance.FinishGame();
        }

        void D_HeyTom_ReadyToRun()
        {
            Debug.Log("UIManager_D_HeyTom_ReadyToRun==============");
            // Only the yaw changes: y is forced to 0 while x and z keep their current values. The
            // animator is then frozen.
            Vector3 rotation = i_tfmTom.eulerAngles;
            rotation.y = 0f;
            i_tfmTom.eulerAngles = rotation;
            D_HeyTom_Pause();
        }

        public void D_HeyTom_Pause()
        {
            Debug.Log("UIManager_D_HeyTom_Pause==============");
            // Speed 0 freezes the animator on its current frame; D_HeyTom_Resume restores normal
            // speed with 1.
            i_tfmTom.GetComponent<Animator>().speed = 0;
        }

        public void D_HeyTom_Resume()
        {
            Debug.Log("UIManager_D_HeyTom_Resume==============");
            i_tfmTom.GetComponent<Animator>().speed = 1;
        }

        void D_HeyTom_StopAndLookAtMe()
        {
            Debug.Log("UIManager_D_HeyTom_StopAndLookAtMe==============");
            Vector3 rotation = i_tfmTom.eulerAngles;
            // Yaw 180 turns the model half a turn from the 0 set by D_HeyTom_ReadyToRun. Animation
            // speed is left as it is.
            rotation.y = 180f;
            i_tfmTom.eulerAngles = rotation;
        }

        /// <summary>
        /// Holds the single pending reward callback. A new request replaces it, and either answer
        /// method clears it.
        /// </summary>
        private Action<bool> m_fnAdRewardCallBack;

        public void ShowAdRewardVideo(Action<bool> callBack, bool isSound)
        {
            Debug.Log("UIManager_ShowAdRewardVideo==============");
            StartCoroutine(AdRewardVideoWait(callBack, isSound));
        }

        /// <summary>
        /// Offline shows a network notice; online asks the Android activity for the video and shows
        /// the loading indicator for one frame, muting background music around it when isSound is
        /// set. The activity answers through videoCallBack or videoCallBackFail, which call callBack.
        /// </summary>
        IEnumerator AdRewardVideoWait(Action<bool> callBack, bool isSound)
        {
            Debug.Log("UIManager_AdRewardVideoWait==============");

            // When offline, only the notice is shown; the callback is neither stored nor invoked.
            if (!SharedData.Instance.isOnline)
            {
                ConfirmPopup.Instance.Open(
                    string.Empty,
                    LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_NETWORK_CONNECT").Text,
                    null,
                    ConfirmPopup.BUTTON_TYPE.OK);
                yield return null;
            }
            else
            {
                if (isSound)
                {
                    SoundManager.Instance.StopBGM();
                }
                PopupManager.Instance.i_objLoadingIndicator.Open();
                m_fnAdRewardCallBack = callBack;
                AndroidUtil.Activity.Call("ShowVideo", "Reward_Video");
                // The loading indicator and background music are restored at the end of this
                // frame, not when the activity answers.
                yield return new WaitForEndOfFrame();
                PopupManager.Instance.i_objLoadingIndicator.Close();
                if (isSound)
                {
                    SoundManager.Instance.StartBGM();
                }
            }
        }

        public void videoCallBack()
        {
            // Cleared before the call so a repeated answer cannot reward twice.
            Action<bool> callBack = m_fnAdRewardCallBack;
            m_fnAdRewardCallBack = null;
            if (callBack != null)
                callBack(true);
        }

        /// <summary>
        /// Follows the same consume-once path as videoCallBack, but reports false.
        /// </summary>
        public void videoCallBackFail()
        {
            Action<bool> callBack = m_fnAdRewardCallBack;
            m_fnAdRewardCallBack = null;
            if (callBack != null)
                callBack(false);
        }

        public void OnClick_InAppStoreRefundInfo()
        {
            Debug.Log("UIManager_OnClick_InAppStoreRefundInfo==============");
            // Opens the refund information page through the platform's default URL handler.
            Application.OpenURL("http://www.velrovo.com/refundkr.html");
        }
    }
    }
