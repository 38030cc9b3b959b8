/*
 * Keeps the last-awakened instance in a static Instance so other code can set one image's fill,
 * which Unity clamps to 0–1.
 */
namespace tangent.callerel.ui.game.running {

	using UnityEngine;
	using UnityEngine.UI;

	public class FriendHPGauge : MonoBehaviour {
		public Image i_imgGaugeBar;


		public static FriendHPGauge Instance;

		void Awake () {
			Instance = this;
		}

		public void SetGaugeBar(float fFillAmount) {
			i_imgGaugeBar.fillAmount = fFillAmount;
		}


	}
}
