/*
 * Fills i_imgGaugeBar with the share of missions in the current mission set that are complete,
 * e.g. 3 of 5 gives 0.6.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.callerel.data;
using tangent.callerel.item;

namespace tangent.callerel.ui.lobby.main {
    public class QuestGauge : MonoBehaviour {
        public Image i_imgGaugeBar;

        private void Awake() {
            
        }

        private void OnDestroy() {
            
        }

        private void Start() {
            UpdateUI();
        }

        /// <summary>
        /// Unity calls OnEnable before the first Start and on every later re-enable, so the gauge
        /// refreshes each time it is shown.
        /// </summary>
        private void OnEnable() {
            UpdateUI();
        }

        /// <summary>
        /// Its parameters are ignored; any call just recounts.
        /// </summary>
        public void OnChange(Item objItem, long lCountDelta) {
            UpdateUI();
        }

        private void UpdateUI() {
            Mission[] missions = MissionManager.Instance.CurrentMissionSet.MissionList;

            // get complete count.
            int nCompleteCount = 0;
            foreach(Mission mission in missions) {
                if(mission.IsComplete) {
                    nCompleteCount++;
                }
            }

            // update gauge bar.
            i_imgGaugeBar.fillAmount = (float)nCompleteCount / (float)missions.Length;
        }

    }
}
