/*
 * Makes a press on the start panel begin the game, and opens the highscore popup with a fixed
 * score when the 1 key is pressed.
 */
using UnityEngine;
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.callerel.ui.popup;
using UnityEngine.EventSystems;

namespace tangent.callerel.ui.lobby.main {
    public class LobbyMain : MonoBehaviour {
        public UITestLayer i_objUITestLayer;

        public RectTransform i_rtfmPanelStart;
        EventTrigger eventTrigger;

        private void Start() {
            // Reuses an EventTrigger already on the panel and only adds one when missing, then
            // appends a PointerDown entry to it.
            eventTrigger = i_rtfmPanelStart.gameObject.GetComponent<EventTrigger>();
            if (eventTrigger == null) {
                eventTrigger = i_rtfmPanelStart.gameObject.AddComponent<EventTrigger>();
            }

            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            // The callback receives BaseEventData; for a pointer-down event it is a
            // PointerEventData, so the cast holds.
            entry.callback.AddListener((data) => { OnPointerDown((PointerEventData)data); });
            eventTrigger.triggers.Add(entry);
        }

        public void OnPointerDown(PointerEventData eventData) {
            LobbyUIManager.Instance.OnClick_StartGame();
        }

        private void Update() {
            if (Input.GetKeyDown(KeyCode.Alpha1)) {
                PopupManager.Instance.i_objHighscore.Open(1234567890);
            }
        }
    }
}
