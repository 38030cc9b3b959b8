/*
 * A TabManager for the character setting screen that adds only an empty Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.character_setting {
    public class CharacterSetting : TabManager {
        // ----------------------------------------
        // unity function
        // ----------------------------------------
        private void Awake() {
        }
    }
}
