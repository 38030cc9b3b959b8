/*
 * Sets the quest tab's title label and daily-quest label from the localized UI phrases when the
 * component awakes.
 */
using UnityEngine;

using tangent.gamelib;
using tangent.gamelib.localization;

using tangent.callerel.item;
using tangent.callerel.data;
using tangent.callerel.ui;
using tangent.callerel.ui.lobby;
using tangent.callerel.resource;
using tangent.callerel.ui.popup;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.reward
{
    public class TabQuest : TabWindow
    {
        public Text i_txtTitle;
        public Text i_txtDailyQuest;

        private void Awake()
        {
            // m_bInit is not declared here, so it comes from TabWindow; if it is already true, the
            // labels are left as they are.
            if (m_bInit == false)
            {
                i_txtTitle.text = LocalizationManager.Instance.GetPhrase("UI", "QUEST_TITLE").Text;
                i_txtDailyQuest.text = LocalizationManager.Instance.GetPhrase("UI", "QUEST_DAILY_QUEST").Text;

                m_bInit = true;
            }
        }
    }
}
