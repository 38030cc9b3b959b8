/*
 * Fills a progress bar and its labels from the current mission set each time the object is
 * enabled, so the values refresh on every reopen.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.data;

namespace tangent.callerel.ui.popup
{
    public class MissionProgressBar : MonoBehaviour
    {
        public Image i_imgProgressBar;
        public Text i_txtProgress;
        public Text i_txtMission;

        void OnEnable()
        {
            UpdateUI();
        }

        private void UpdateUI()
        {
            MissionSet objMissionSet = MissionManager.Instance.CurrentMissionSet;

            // Completed count over total count: 3 of 4 gives 0.75 for the fill and 75 for the
            // label after the int cast truncates.
            float ratio = (float)objMissionSet.CompleteCount / (float)objMissionSet.Count;
			i_imgProgressBar.fillAmount = ratio;
			
			i_txtMission.text           = LocalizationManager.Instance.GetPhrase("UI", "QUEST_MISSIONS").Text;

            string strMissionProgressPercent = LocalizationManager.Instance.GetPhrase("UI", "MISSION_COMPLETE_RATIO").Text;
            i_txtProgress.text = string.Format(strMissionProgressPercent, (int)(ratio * 100));
        }
    }
}
