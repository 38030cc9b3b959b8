/*
 * Pops up three radial gauges, one each for the score booster, mega head start and ride time
 * booster, and hides itself five seconds after Open. Awake subscribes to GameUIManager's start,
 * pause and resume events and to Inventory CONSUME events for three item ids, and OnDestroy
 * removes the same subscriptions. Each bar's progress is a GaugeData, which turns a use count into
 * a target fill taken from its configured array. Play_FillGauge animates the image toward that
 * target. Reset hides the panel and zeroes counts, gauge data and fills.
 */
namespace tangent.callerel.ui.game.running {
	using System.Collections;
	using tangent.callerel.data;
	using tangent.callerel.item;
	using UI = UnityEngine.UI;
	using UnityEngine;

	public class BoosterGauge : MonoBehaviour {
		public float i_fFillAnglePerSecond;

		public UI.Image i_imgScoreBoosterGaugeBar;
		/// <summary>
		/// Indexed by use count: entry 0 is the starting fill and entry n is the target after n
		/// uses. The values go to Image.fillAmount, which Unity clamps to 0–1.
		/// </summary>
		public float[] i_afAngle_ScoreBoosterGaugeBar;
		public UI.Image i_imgMegaHeadStartGaugeBar;
		public float[] i_afAngle_MegaHeadStartGaugeBar;
		public UI.Image i_imgRideTimeBoosterGaugeBar;
		public float[] i_afAngle_RideTimeBoosterGaugeBar;

		private bool m_bOpen;

		private int m_nScoreBoosterCount;
		private int m_nMegaHeadStartCount;
		private int m_nRideTimeBoosterCount;

		private GaugeData m_objGaugeDataForScoreBooster;
		private GaugeData m_objGaugeDataForMegaHeadStart;
		private GaugeData m_objGaugeDataForRideTimeBooster;

		private class GaugeData {
			private UI.Image m_imgGaugeBar;
			private int m_nCount;
			private float m_fTargetAngle;
			private float[] m_afAngle;


			public GaugeData(UI.Image imgGaugeBar, float[] afAngle) {
				m_imgGaugeBar = imgGaugeBar;
				m_afAngle = afAngle;

				m_nCount = 0;
				UpdateTargetInfo();
			}

			public void AddOne() {
				m_nCount++;
				UpdateTargetInfo();
			}

			/// <summary>
			/// With {0, 0.3, 0.6, 1}, a new GaugeData targets 0 and after two AddOne calls targets
			/// 0.6. A fourth AddOne indexes past the end and throws IndexOutOfRangeException.
			/// </summary>
			private void UpdateTargetInfo() {
				m_fTargetAngle = m_afAngle[m_nCount];
			}

			public UI.Image GaugeBarImage { get { return m_imgGaugeBar; } }
			public float TargetAngle { get { return m_fTargetAngle; } }
			public float StartAngle { get { return m_afAngle[0]; } }
		}

		void Awake () {
			GameUIManager.OnStartRunning += this.OnStartRunning;
			GameUIManager.OnPauseRunning += this.OnPauseRunning;
			GameUIManager.OnResumeRunning += this.OnResumeRunning;

			Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_2X_OBTAIN_START, this.OnUseScoreBooster);
			Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_MEGA_HEAD_START, this.OnUseMegaHeadStart);
			Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_RIDE_TIME_BOOSTER, this.OnUseRideTimeBooster);
		}

		void OnDestroy() {
			GameUIManager.OnStartRunning -= this.OnStartRunning;
			GameUIManager.OnPauseRunning -= this.OnPauseRunning;
			GameUIManager.OnResumeRunning -= this.OnResumeRunning;

			Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_2X_OBTAIN_START, this.OnUseScoreBooster);
			Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_MEGA_HEAD_START, this.OnUseMegaHeadStart);
			Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_RIDE_TIME_BOOSTER, this.OnUseRideTimeBooster);
		}
	
		public void OnStartRunning() {
		}
	
		public void OnPauseRunning() {
		}
	
		public void OnResumeRunning() {
		}

		public void OnUseScoreBooster(Item objItem, long lUseCount) {
		}

		public void OnUseMegaHeadStart(Item objItem, long lUseCount) {
		}

		public void OnUseRideTimeBooster(Item objItem, long lUseCount) {
		}

		public void Reset() {
			Close();

			m_nScoreBoosterCount = 0;
			m_nMegaHeadStartCount = 0;
			m_nRideTimeBoosterCount = 0;

			m_objGaugeDataForScoreBooster = null;
			m_objGaugeDataForMegaHeadStart = null;
			m_objGaugeDataForRideTimeBooster = null;

			// Close has already deactivated the object, which also stops any fill or close-timer
			// coroutine running on it.
			i_imgScoreBoosterGaugeBar.fillAmount = 0;
			i_imgMegaHeadStartGaugeBar.fillAmount = 0;
			i_imgRideTimeBoosterGaugeBar.fillAmount = 0;
		}

		private void Open() {
			// A second Open while the panel is shown returns here, so the five-second timer is
			// neither restarted nor extended.
			if (m_bOpen) {
				return;
			}

			// Activation comes first because Unity cannot start a coroutine on an inactive object.
			gameObject.SetActive(true);
			m_bOpen = true;
			StartCoroutine( Play_WaitAndClose() );
		}

		private void Close() {
			gameObject.SetActive(false);
			m_bOpen = false;
		}

		private IEnumerator Play_WaitAndClose() {
			yield return new WaitForSeconds(5);
			Close();
		}


		/// <summary>
		/// Runs until the object is deactivated or destroyed. The fill only rises, by
		/// i_fFillAnglePerSecond per second and clamped at the target, so a lower target leaves it
		/// where it is. With a rate of 0.5, a start of 0 and a target of 0.3, it reaches 0.3 after
		/// 0.6 seconds.
		/// </summary>
		private IEnumerator Play_FillGauge(GaugeData objData) {
			yield return null;
			float fFillAmount = objData.StartAngle;

			while (true) {
				if (objData.TargetAngle > fFillAmount) {
					fFillAmount += i_fFillAnglePerSecond * Time.deltaTime;
					if (fFillAmount > objData.TargetAngle) {
						fFillAmount = objData.TargetAngle;
					}
					objData.GaugeBarImage.fillAmount = fFillAmount;
				}

				yield return null;
			}
		}

	}
}
