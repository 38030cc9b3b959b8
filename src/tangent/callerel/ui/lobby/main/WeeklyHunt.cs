/*
 * Shows weekly event progress as obtained over target item count, e.g. "2/5", refreshed at Start
 * and whenever WeeklyEventManager raises any of three static events.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.callerel.data;
using tangent.callerel.item;

namespace tangent.callerel.ui.lobby.main {
    public class WeeklyHunt : MonoBehaviour {
        public Text i_txtCount;

        private void Awake() {
            WeeklyEventManager.Event_OnChangeWeeklyEventWeekNumber += OnChangeWeeklyHuntItem;
            WeeklyEventManager.Event_OnObtainWeeklyEventItem += OnChangeWeeklyHuntItem;
            WeeklyEventManager.Event_OnRaiseWeeklyEvent += OnChangeWeeklyHuntItem;
        }

        /// <summary>
        /// The events are static and outlive this component, so each handler added in Awake is
        /// removed here; otherwise the event would keep calling a destroyed object.
        /// </summary>
        private void OnDestroy() {
            WeeklyEventManager.Event_OnChangeWeeklyEventWeekNumber -= OnChangeWeeklyHuntItem;
            WeeklyEventManager.Event_OnObtainWeeklyEventItem -= OnChangeWeeklyHuntItem;
            WeeklyEventManager.Event_OnRaiseWeeklyEvent -= OnChangeWeeklyHuntItem;
        }

        private void Start() {
            UpdateUI();
        }

        /// <summary>
        /// Week change, item obtained and event raised all lead here and redraw the same text.
        /// </summary>
        public void OnChangeWeeklyHuntItem() {
            UpdateUI();
        }

        private void UpdateUI() {
            int obtainItemCount = WeeklyEventManager.Instance.ObtainItemCount;
            int targetItemCount = WeeklyEventManager.Instance.TargetItemCount;
            i_txtCount.text = string.Format("{0}/{1}", obtainItemCount, targetItemCount);
        }
    }
}
