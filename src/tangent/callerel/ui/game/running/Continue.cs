/*
 * Shows the continue offer after the player dies. GameUIManager calls Init with a close callback
 * and the held and required key counts. Init opens the panel, registers it with BackButtonHandler,
 * fills the texts, starts the countdown clock and loads the ad reward settings. Close passes the
 * callback true (save-me with enough keys, or videoCallBack) or false (a back or blank tap after a
 * short delay, or the clock running out), then drops it. Choosing the reward video freezes the
 * clock. The next return from an application pause grants the configured item once and shows a
 * popup whose close clears the ad flags.
 */
namespace tangent.callerel.ui.game.running {
	using tangent.callerel.data;
	using tangent.callerel.item;
	using BackButtonHandler = tangent.callerel.ui.BackButtonHandler;
	using tangent.gamelib.localization;
	using tangent.callerel.ui.popup;

	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UI = UnityEngine.UI;

	public class Continue : MonoBehaviour, BackButtonHandler.IBackButtonReceiver {
		public delegate void ONCLOSE(bool bContinue);

		public UI.Image i_imgClock;

		public RectTransform i_rtfmRemainKey;
		public UI.Text i_txtRemainKey;

		public RectTransform i_rtfmCost;
		public UI.Text i_txtCost;

		public UI.Button i_btnContinue;

		public UI.Text i_txtSaveMe;
		public UI.Image i_imgAd;
		public UI.Text i_txtAdCount;
		public UI.Text i_txtAdInfo;
		
		/// <summary>
		/// The config value under this key is split on ':' into an ITEM_PREDEFINED_ID name and a
		/// reward count.
		/// </summary>
		private const string configKeyADContinue = "AdReward_Countinue";
		string[] configValues;

		private ONCLOSE m_fnOnClose;

		private bool m_bOpened;
		private float m_fInhibitBackButtonTime;
		private float m_fOpenTime;
		private bool isRemainDia;
		private long m_lShortageDia;
		private bool isPause;
		private bool m_bViewAD;
		private bool m_bADRewarded;
		public static Continue instance;

		void Awake() {
			Debug.Log("Continue_Awake===================");
			instance = this;

			var texts = gameObject.GetComponentsInChildren<UI.Text>();
			foreach (var txt in texts) {
				Debug.Log(txt.text + "--------==========--------" + txt.name);
			}

			// If Init opened the panel first, activation triggers Awake with m_bOpened already
			// true, so the panel stays visible.
			if (!m_bOpened) {
				this.gameObject.SetActive(false);
			}
		}

		private void Open() {
			Debug.Log("Continue_Open===================");
			m_bOpened = true;
			this.gameObject.SetActive(true);

			BackButtonHandler.Instance.Push(this, false);
			m_fOpenTime = Time.time;
		}

		/// <summary>
		/// The callback is cleared after one call, so a later Close still pops and hides but
		/// reports nothing. Deactivation also stops PlayClock.
		/// </summary>
		public void Close(bool bContinue = false) {
			Debug.Log("Continue_Close===================");
			m_bOpened = false;
		
			BackButtonHandler.Instance.Pop(this);
			this.gameObject.SetActive(false);
			if (m_fnOnClose != null) {
				m_fnOnClose(bContinue);
				m_fnOnClose = null;
			}
		}

		public void OnClick_BackButton() {
			Debug.Log("Continue_OnClick_BackButton===================");
			OnClick_Blank();
		}

		public void OnClick_Blank() {
			Debug.Log("Continue_OnClick_Blank===================");
			// With the default of 0.5 seconds, a tap 0.3 seconds after opening is ignored, and a
			// tap at 0.6 seconds closes with false.
			if (Time.time - m_fOpenTime < m_fInhibitBackButtonTime) {
				return;
			}
			Close(false);
		}

		public void OnClick_SaveMe() {
			using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) { 
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) { 
					jo.Call("ShowVideo", "Save_Me");
				}
			}

			Debug.Log("Continue_OnClick_SaveMe===================");
			// With too few keys the panel stays open with its clock stopped until videoCallBack or
			// another close. Stopping by name works because StartClock started PlayClock by name.
			if (isRemainDia) {
				Close(true);
			}
			else {
				StopCoroutine("PlayClock");
			}
		}

		/// <summary>
		/// Sets up the panel as Init does, but keeps the current callback and does not open the
		/// panel.
		/// </summary>
		public void Reset(long lRemainKey, long lKeyForContinue, float fInhibitBackButtonTime = 0.5f) {
			Debug.Log("Continue_Reset===================");
			m_fInhibitBackButtonTime = fInhibitBackButtonTime;

			// Holding 3 keys against a cost of 5 gives false and a shortage of 2.
			isRemainDia = lRemainKey >= lKeyForContinue;
			if (!isRemainDia) {
				m_lShortageDia = lKeyForContinue - lRemainKey;
				print("shortage "+m_lShortageDia);
			}

			i_btnContinue.interactable = true;

			SetRemainKey(lRemainKey);
			SetCost(lKeyForContinue);
			StartClock();

			SetAdUI();
		}

		public void Init(ONCLOSE fnOnClose, long lRemainKey, long lKeyForContinue, float fInhibitBackButtonTime = 0.5f) {
			Debug.Log("Continue_Init---------------=============");
			m_fnOnClose = fnOnClose;
			m_fInhibitBackButtonTime = fInhibitBackButtonTime;

			isRemainDia = lRemainKey >= lKeyForContinue;
			if (!isRemainDia) {
				m_lShortageDia = lKeyForContinue - lRemainKey;
			}

			i_btnContinue.interactable = true;

			if (!m_bOpened) {
				Open();
			}

			SetRemainKey(lRemainKey);
			SetCost(lKeyForContinue);
			StartClock();

			SetAdUI();
		}

		private void SetRemainKey(long lRemainKey) {
			Debug.Log("Continue_SetRemainKey===================");
			AdjustTextUIWidth(i_rtfmRemainKey, 160f, 26f, lRemainKey);
			i_txtRemainKey.text = lRemainKey.ToString();

			i_txtSaveMe.text = LocalizationManager.Instance.GetPhrase("UI", "CONTINUE_TEXT").Text;
		}

		private void AdjustTextUIWidth(RectTransform rtfmTarget, float fDefault, float fPerDigit, long lValue) {
			Debug.Log("Continue_AdjustTextUIWidth===================");
			// nDigit is the digit count minus one, or 0 below 1. With a default of 160 and 26 per
			// digit, 1234 gives log10 of about 3.09, so 3 and a width of 238; values 0 to 9 keep
			// the default.
			int nDigit = (lValue < 1) ? 0 : (int)System.Math.Log10(lValue);
			float x = fDefault + fPerDigit * nDigit;

			float y = rtfmTarget.rect.height;
			rtfmTarget.sizeDelta = new Vector2(x, y);
		}

		private void SetCost(long lKey) {
			Debug.Log("Continue_SetCost===================");
			AdjustTextUIWidth(i_rtfmCost, 50f, 38f, lKey);
			i_txtCost.text = "video";
		}
	
		private void StartClock() {
			Debug.Log("Continue_StartClock===================");
			i_imgClock.fillAmount = 0f;
			StartCoroutine("PlayClock");
		}

		/// <summary>
		/// Counts unscaled time, so a zero time scale does not stop it. While the ad flag is set,
		/// progress resets to 0 each frame, so the clock starts over after the ad; isPause holds
		/// progress in place. With a continueTime of 5, the fill is 0.5 after 2.5 seconds, and
		/// reaching 5 closes with false.
		/// </summary>
		private IEnumerator PlayClock() {
			Debug.Log("Continue_PlayClock===================");
			yield return null;

			float fContinueTime = TomInGameConfig.config.continueTime;
			float fProgressTime = 0;
			while (fProgressTime < fContinueTime) {
				if (m_bViewAD) {
					fProgressTime = 0;
					yield return null;
					continue;
				}
				if (isPause) {
					yield return null;
					continue;
				}
				yield return null;
				fProgressTime += Time.unscaledDeltaTime;
				i_imgClock.fillAmount = fProgressTime / fContinueTime;
			}

			Close(false);
			yield return null;
		}


		private void SetAdUI(){
			Debug.Log("Continue_SetAdUI===================");
			configValues = EtcConfigManager.Instance.GetString(configKeyADContinue).Split(':');
			i_imgAd.sprite = ItemDataManager.Instance.GetById((ITEM_PREDEFINED_ID) System.Enum.Parse(typeof(ITEM_PREDEFINED_ID), configValues[0])).IconSprite;
			i_txtAdCount.text = string.Format("x{0}", configValues[1]);
			i_txtAdInfo.text = LocalizationManager.Instance.GetPhrase("UI", "RESULT_ADS_TEXT").Text;
		}

		public void OnClick_AdRewardVideo(){
			Debug.Log("Continue_OnClick_AdRewardVideo===================");
			m_bViewAD = true;
		}
		
		public void OnApplicationPause(bool _isPause) {
		Debug.Log("Continue_OnApplicationPause===================");
		// Pausing the app while DEAD holds the clock; any other call releases it.
		if(_isPause && GameDataManager.Instance.RunningData != null && GameDataManager.Instance.RunningData.CurrentState == RunningData.State.DEAD) {
			isPause = true;
			return;
		}
		isPause = false;
		
		// Only the return from the ad the player chose grants the ad reward, once for that ad.
		if (_isPause || !m_bViewAD || m_bADRewarded) {
			return;
		}
		// The flag is set before the grant so later resumes skip it. Only the popup's close
		// callback clears both flags.
		m_bADRewarded = true;
		videoCallBack2(); // 아이템 보상
		}
		
		public void videoCallBack() {
			Close(true);
		}
		
		public void videoCallBack2() {
			// 아이템 보상
			configValues = EtcConfigManager.Instance.GetString(configKeyADContinue).Split(':');
			ITEM_PREDEFINED_ID itemId = (ITEM_PREDEFINED_ID) System.Enum.Parse(typeof(ITEM_PREDEFINED_ID), configValues[0]);
			Inventory.Instance.AddItem(itemId, long.Parse(configValues[1]));
			PopupManager.Instance.i_objADRewardPopup.Open(
				itemId
				, long.Parse(configValues[1])
				, () => {
				m_bViewAD = false;
				m_bADRewarded = false;
				}
				);
		}



	}
}
