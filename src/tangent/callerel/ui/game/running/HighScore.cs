/*
 * Shows the run's target score and resizes its box to fit. Awake draws it once, which needs
 * RunningData already set, and while enabled a coroutine redraws it at the end of every frame.
 */
namespace tangent.callerel.ui.game.running {
    using tangent.callerel.data;
	using System.Collections;
	using UnityEngine;
	using UI = UnityEngine.UI;

	public class HighScore : MonoBehaviour {
		public RectTransform i_rtfmHighScore;
		public UI.Text i_txtTargetScore;

		void Awake() {
			UpdateUI_HighScore();
		}

		void OnEnable () {
			StartCoroutine(UpdateUI_TargetScore());
		}

		private IEnumerator UpdateUI_TargetScore() {
			for (;;) {
				UpdateUI_HighScore();
				yield return new WaitForEndOfFrame();
			}
		}

		private void UpdateUI_HighScore() {
			string strTargetScore = GameDataManager.Instance.RunningData.TargetScore.ToString();
			i_txtTargetScore.text = strTargetScore;

			int nDigitCount = strTargetScore.Length;

			// One character width per digit plus padding: "12345" gives 23 × 5 + 42 = 157.
			float x = 23 * nDigitCount + 42;
			i_rtfmHighScore.sizeDelta = new Vector2(x, i_rtfmHighScore.sizeDelta.y);
		}
	}
}
