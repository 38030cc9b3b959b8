/*
 * An achievement tab that sets its title to the localized AWARDS_TITLE phrase once, guarded by the
 * inherited m_bInit flag.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib.localization;

namespace tangent.callerel.ui.lobby.character_setting {
    public class TabAchievement : TabWindow {
        // ui
        public Text i_txtTitle;

        private void Awake() {
            if(!m_bInit) {
                i_txtTitle.text = LocalizationManager.Instance.GetPhrase("UI", "AWARDS_TITLE").Text;
                m_bInit = true;
            }
        }
    }
}
