/*
 * Drives the in-game canvas through a run and passes gameplay calls on to GameDataManager and
 * other managers. It announces each phase through static events that other components subscribe
 * to. StartGame resets the panels and raises OnStartRunning. A pause button or an application
 * pause raises OnPauseRunning, while resuming waits for the Countdown panel's finish event before
 * raising OnResumeRunning. On death the Continue panel opens with a close callback that either
 * tries a continue, which raises OnContinueRunning, or ends the run, raising OnFinishRunning and
 * opening the result panel.
 */
namespace tangent.callerel.ui.game {

	using tangent.callerel.data;
	using tangent.callerel.item;
	using tangent.callerel.ui.game.running;
	using tangent.callerel.ui.game.pause;
	using tangent.callerel.ui.game.countdown;
	using tangent.callerel.ui.game.result;
	using tangent.callerel.sound;
	using tangent.callerel.ui.popup;
	using UnityEngine;
	using System.Collections;

	public class GameUIManager : MonoBehaviour {
		public GameObject i_cvsGame;

		public Running i_objRunningUI;
		public Continue i_objContinue;
		public Pause i_objPauseUI;
		public Countdown i_objCountdown;
		public Result i_objResultUI;


		/// <summary>
		/// The events are static, so subscribers stay attached across instances until DataClear
		/// sets every one of them to null. Each is raised only from this class, after a null check.
		/// </summary>
		public delegate void ON_START_RUNNING ();
		public static event ON_START_RUNNING OnStartRunning;

		public delegate void ON_CONTINUE_RUNNING ();
		public static event ON_CONTINUE_RUNNING OnContinueRunning;

		public delegate void ON_RESUME_RUNNING ();
		public static event ON_RESUME_RUNNING OnResumeRunning;

		public delegate void ON_PAUSE_RUNNING ();
		public static event ON_PAUSE_RUNNING OnPauseRunning;

		public delegate void ON_FINISH_RUNNING ();
		public static event ON_FINISH_RUNNING OnFinishRunning;

		public delegate void ON_EXPIRE_RUNNING_ITEM (int nID);
		public static event ON_EXPIRE_RUNNING_ITEM OnExpireRunningItem;

		/// <summary>
		/// Holds whichever instance ran Awake last, and DataClear clears it.
		/// </summary>
		public static GameUIManager Instance;



		private void Awake () {
			Debug.Log("GameUIManager_Awake============");
			Instance = this;

			// Any countdown that finishes and raises this event leads to Resume here.
			Countdown.OnFinishCountdown += OnFinish_ResumeCountdown;
		}

		public void DataClear() {
			Debug.Log("GameUIManager_DataClear============");
			// After this, no component hears these events until it subscribes again, for example
			// in a fresh Awake.
			OnStartRunning = null;
			OnContinueRunning = null;
			OnResumeRunning = null;
			OnPauseRunning = null;
			OnFinishRunning = null;
			OnExpireRunningItem = null;
			Instance = null;
		}

		public void OpenGameUI() {
			Debug.Log("GameUIManager_OpenGameUI============");
			i_cvsGame.SetActive(true);
		}

        public void CloseGameUI() {
			Debug.Log("GameUIManager_CloseGameUI============");
			// Close is called only while the running panel's root is active, so a hidden panel is
			// not closed again.
			if (i_objRunningUI.i_objRunningUI.activeSelf) {
				i_objRunningUI.Close();
			}
			i_cvsGame.SetActive(false);
        }

		public void StartGame(bool bRestart) {
			Debug.Log("GameUIManager_StartGame============");
			// Player prefs writes stay inhibited while running; OnTomDead and ReturnToLobby allow them
			// again and a successful continue inhibits them again.
			PlayerPrefsManager.Instance.Inhibit_UpdatePlayerPrefs();
			// On restart the running panel is closed before Open, so Open runs on a closed panel
			// even if the previous run left it open.
			if (bRestart) {
				i_objRunningUI.Close();
			}
			i_objRunningUI.Open();
			i_objPauseUI.CloseForce();
			i_objCountdown.Close();
			i_objResultUI.CloseForce();

			UserTaskManager.Instance.OnStartRunning();
			StartCoroutine(WaitAndStartRunning());
		}

        /// <summary>
        /// StartCoroutine runs this body up to its first yield at once, so OnStartRunning is raised
        /// before StartGame returns. The yield only ends the coroutine a frame later.
        /// </summary>
        private IEnumerator WaitAndStartRunning() {
			Debug.Log("GameUIManager_WaitAndStartRunning============");
			StartRunning();
			yield return null;
        }

		private void StartRunning() {
			Debug.Log("GameUIManager_StartRunning============");
			if (OnStartRunning != null) {
				OnStartRunning();
			}
		}

		public void OnClick_Pause() {
			Debug.Log("GameUIManager_OnClick_Pause============");
			// Only the button path calls Will_ToAndroid.Pause; OnApplicationPause calls Pause
			// directly.
			Will_ToAndroid.Pause();
			Pause();
		}

		private void Pause() {
			Debug.Log("GameUIManager_Pause============");
			GameDataManager.Instance.PauseRunning();
			if (OnPauseRunning != null) {
				OnPauseRunning();
			}
		}

		public void OnClick_Resume() {
			Will_ToAndroid.Resume();
			Debug.Log("GameUIManager_OnClick_Resume============");
			// Resume is not immediate. It runs when the countdown raises OnFinishCountdown, which
			// reaches OnFinish_ResumeCountdown.
			i_objCountdown.StartResumeCountDown();
		}

		public void OnFinish_ResumeCountdown() {
			Debug.Log("GameUIManager_OnFinish_ResumeCountdown============");
			Resume();
		}

		private void Resume() {
			Debug.Log("GameUIManager_Resume============");
			GameDataManager.Instance.ResumeRunning();
			if (OnResumeRunning != null) {
				OnResumeRunning();
			}
		}

		public void AddRunningScore(float fDeltaDistance) {
			GameDataManager.Instance.AddRunningScore(fDeltaDistance);
		}

		public void OnNearMiss() {
			
		}

		public void ObtainItem(ITEM_PREDEFINED_ID eID) {
			ObtainItem( (int)eID );
		}

		public void ObtainItem(int nID) {
			Debug.Log("GameUIManager_ObtainItem============");
			Debug.Log("Obtain Running Item : " + nID);

			// The range test depends on enum order: every id numerically from T_2X_SCORE through
			// T_INVINCIBILITY, inclusive, counts as a running item for GameDataManager. Ids that
			// match no branch reach only the task manager below.
			if (nID >= (int)ITEM_PREDEFINED_ID.T_2X_SCORE && nID <= (int)ITEM_PREDEFINED_ID.T_INVINCIBILITY) {
				GameDataManager.Instance.ObtainRunningItem(nID);
			}
			else if (nID == (int)ITEM_PREDEFINED_ID.PEANUT || nID == (int)ITEM_PREDEFINED_ID.T_20M_MEGA_HEADSTART || nID == (int)ITEM_PREDEFINED_ID.T_SHARP_SHOES) {
				Inventory.Instance.AddItem(nID);
			}
			else if (nID == (int)ITEM_PREDEFINED_ID.B_COMMON_MYSTERYBOX) {
				MysteryBoxManager.Instance.PushMysteryBox(MysteryBoxManager.MysteryBoxType.COMMON);
			}
			else if (nID == (int)ITEM_PREDEFINED_ID.WEEKLY) {
				WeeklyEventManager.Instance.ObtainItem();
			}
			// Counted once per pickup, whichever branch handled it, including unmatched ids.
			UserTaskManager.Instance.OnObtainItem(nID, 1);
		}
	
		public void CancelRunningItem(int nID) {
			Debug.Log("Cancel Running Item : " + nID);
			GameDataManager.Instance.CancelRunningItem(nID);
		}

		public void ExpireRunningItem(int nID) {
			Debug.Log("Expire Running Item : " + nID);
			// The data is updated before subscribers hear of the expiry, so they see the state
			// after it.
			GameDataManager.Instance.ExpireRunningItem(nID);
			if (OnExpireRunningItem != null) {
				OnExpireRunningItem(nID);
			}
		}

		public void FinishInhibitItem(int nID) {
			Debug.Log("GameUIManager_FinishInhibitItem============");
			GameDataManager.Instance.FinishInhibitItem(nID);
		}

		public void ObtainCoin() {
			GameDataManager.Instance.AddCoin(1);
		}

        public void ObtainGoldPocketCoin(int nAddGoldPocketCoin) {
			Debug.Log("GameUIManager_ObtainGoldPocketCoin============");
			GameDataManager.Instance.AddGoldPocketCoin(nAddGoldPocketCoin);
        }

		public void ObtainSpecialCoin() {
			Debug.Log("GameUIManager_ObtainSpecialCoin============");
			GameDataManager.Instance.AddSpecialCoin(1);
		}

		public void ObtainLetter() {
			Debug.Log("GameUIManager_ObtainLetter============");
			DailyMissionDataManager.Instance.ObtainOneLetter();
		}

		public void OnTomDead() {
			Debug.Log("GameUIManager_OnTomDead============");
			// Writes are allowed again so the run can be saved while the Continue panel is
			// deciding.
			PlayerPrefsManager.Instance.Allow_UpdatePlayerPrefs(true);
			GameDataManager.Instance.TomDead();
			i_objRunningUI.OnTomDead();
			OpenContinueUI();
		}

		private void OpenContinueUI() {
			Debug.Log("GameUIManager_OpenContinueUI============");
			// The panel compares this PEANUT count with KeyForContinue to decide whether a
			// continue is affordable.
			long lHaveKey = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.PEANUT);
			long lKeyForContinue = GameDataManager.Instance.RunningData.KeyForContinue;
			i_objContinue.Init(OnClose_Continue, lHaveKey, lKeyForContinue);
		}

		/// <summary>
		/// Continue calls this once as it closes. It passes true from a save-me choice or video
		/// callback, and false from a back or blank tap or when its clock runs out.
		/// </summary>
		private void OnClose_Continue(bool bContinue) {
			Debug.Log("GameUIManager_OnClose_Continue============");
			if (bContinue) {
				TryContinue();
			}
			else {
				StartGameResult();
			}
		}
	
		private void TryContinue() {
			Debug.Log("GameUIManager_TryContinue============");
			// A false result ends the run exactly as declining does.
			if (GameDataManager.Instance.ContinueRunning()) {
				PlayerPrefsManager.Instance.Inhibit_UpdatePlayerPrefs();
				i_objRunningUI.ContinueRunning();
				if (OnContinueRunning != null) {
					OnContinueRunning();
				}
			}
			else {
				Debug.Log("not enough keys for continue");
				StartGameResult();
			}
		}

		public void StartGameResult() {
			Debug.Log("GameUIManager_StartGameResult============");
			FinishRunning();
		}

		private void FinishRunning() {
			Debug.Log("GameUIManager_FinishRunning============");
			if (OnFinishRunning != null) {
				OnFinishRunning();
			}

			// OnFinishRunning is raised before the task manager receives the run's coin total, so
			// finish handlers run first.
			UserTaskManager.Instance.OnEndRunning(GameDataManager.Instance.RunningData.Coin);
			
			// The coroutine opens the result panel in its first step, which StartCoroutine runs at
			// once, so the panel is open when FinishRunning returns.
			StartCoroutine(CheckInterstitial());
		}

        public void ReturnToLobby() {
			PlayerPrefsManager.Instance.Allow_UpdatePlayerPrefs(true);
			GameDataManager.Instance.CloseGame();
			UIManager.Instance.StartLobby();
		}

		IEnumerator CheckInterstitial() {
			Debug.Log("GameUIManager_CheckInterstitial============");
			i_objResultUI.Open();
			yield break;
		}

		public void OnStartGoldPocket() {
			i_objRunningUI.OnStartGoldPocket();
		}

		public void OnApplicationPause(bool isPause) {
			// Unity calls this when the app is paused or resumed. Only a pause during the RUNNING
			// state pauses the run, so pausing while dead, on results or with no RunningData
			// changes nothing here.
			if (isPause && GameDataManager.Instance.RunningData != null && GameDataManager.Instance.RunningData.CurrentState == RunningData.State.RUNNING) {
				Pause();
			}
		}

	}
}
