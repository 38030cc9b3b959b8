/*
 * Shows the daily mission word as a grid of letters, yellow for obtained ones and white for the
 * rest. CreateTopNotificationData takes the current word and obtained count from
 * DailyMissionDataManager into a data object. When that object's SetData runs, it calls
 * ObtainOneLetter on this view and returns the view as the notification to show. ObtainOneLetter
 * rebuilds the whole grid for a different word, or recolors a single letter for the same word.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib;
using tangent.callerel.data;

namespace tangent.callerel.ui.popup
{
    public class DailyMissionWord : TopNotification
    {
        public GridLayoutGroup i_objGrid;
        public GameObject i_objLetterText;

        string m_strWord = string.Empty;
        int m_nObtainCount;

        public TopNotificationData CreateTopNotificationData()
        {
            string strDailyMissionWord = DailyMissionDataManager.Instance.CurrentMissionWord;
            int nObtainLetterCount = DailyMissionDataManager.Instance.ObtainLetterCount;

            return new TopNotificationData_ObtainOneLetter(this, strDailyMissionWord, nObtainLetterCount);
        }

        public void SetData(string strDailyMissionWord, int nObtainCount)
        {
            // Old letters are cleared before one Text is created per character, so the grid always
            // matches the new word.
            GameObjectTool.RemoveAllChild(i_objGrid.transform);

            m_strWord = strDailyMissionWord;
            m_nObtainCount = nObtainCount;

            int i = 0;
            foreach (var letter in m_strWord)
            {
                string strLetter = letter.ToString();

                GameObject objLetter = GameObjectTool.CreateAndAttach(i_objLetterText, i_objGrid.transform, true);
                Text txtLetter = objLetter.GetComponent<Text>();
                txtLetter.text = strLetter;
                // Letters whose index is below the obtained count turn yellow: for "ABCDE" with
                // count 2, A and B are yellow and C to E white.
                Color color = (i < m_nObtainCount) ? Color.yellow : Color.white;
                txtLetter.color = color;
                i++;
            }
        }

        public void ObtainOneLetter(string strDailyMissionWord, int nObtainCount)
        {
            // A word that differs from the stored one, including the first call when m_strWord is
            // still empty, takes the full rebuild.
            if (strDailyMissionWord != m_strWord)
            {
                SetData(strDailyMissionWord, nObtainCount);
                return;
            }

            m_nObtainCount = nObtainCount;
            // For the same word only the newest letter changes, at index nObtainCount - 1: count 3
            // recolors the third child.
            Text txtLetter = i_objGrid.transform.GetChild(m_nObtainCount - 1).GetComponent<Text>();
            txtLetter.color = Color.yellow;
        }

        /// <summary>
        /// Holds the word and count as they were at creation, so the view shows that snapshot even
        /// if the manager has moved on.
        /// </summary>
        private class TopNotificationData_ObtainOneLetter : TopNotificationData
        {
            private DailyMissionWord m_objNotificationPopup;
            private string m_strDailyMissionWord;
            private int m_nObtainCount;

            public TopNotificationData_ObtainOneLetter(DailyMissionWord objNotificationPopup, string strDailyMissionWord, int nObtainCount)
            {
                m_objNotificationPopup = objNotificationPopup;
                m_strDailyMissionWord = strDailyMissionWord;
                m_nObtainCount = nObtainCount;
            }

            public override TopNotification SetData()
            {
                m_objNotificationPopup.ObtainOneLetter(m_strDailyMissionWord, m_nObtainCount);
                return m_objNotificationPopup;
            }
        }
    }
}
