/*
 * Builds one AchievementItem per achievement under i_tfmItemHolder the first time the list is
 * enabled, and on later enables only refreshes the existing rows. After either, every fully
 * completed row is moved to the end.
 */
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.data;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.character_setting {
    public class AchievementList : MonoBehaviour {
        // ui
        public Transform i_tfmItemHolder;
        public GameObject i_objItem;

        // property
        bool m_bInit = false;
        AchievementItem[] m_aItemUI;

        // ----------------------------------------
        // unity function
        // ----------------------------------------
        private void OnEnable() {
            if(!m_bInit) {
                Init();
                m_bInit = true;
            }
            else {
                UpdateUI();
            }
            MoveCompleteItemToLast();
        }

        /// <summary>
        /// Clears the holder first so only the rows built here sit under it; m_aItemUI keeps the
        /// rows in the order of AllAchievementList.
        /// </summary>
        private void Init() {
            GameObjectTool.RemoveAllChild(i_tfmItemHolder);
            Achievement[] achievementList = AchievementManager.Instance.AllAchievementList;
            m_aItemUI = new AchievementItem[achievementList.Length];

            int i = 0;
            foreach (Achievement data in achievementList) {
                AchievementItem objAchievementItem = GameObjectTool.CreateAndAttach(i_objItem, i_tfmItemHolder).GetComponent<AchievementItem>();
                objAchievementItem.SetData(data);
                m_aItemUI[i] = objAchievementItem;
                i++;
            }
        }

        private void UpdateUI() {
            foreach(AchievementItem item in m_aItemUI) {
                item.UpdateData();
            }
        }

        /// <summary>
        /// Rows reorder themselves in UpdateData while being built, so a completed row can end up
        /// followed by rows created after it; this pass pushes all completed rows back below the
        /// rest.
        /// </summary>
        private void MoveCompleteItemToLast() {
            foreach (AchievementItem item in m_aItemUI) {
                if(item.IsAllComplete()) {
                    item.transform.SetAsLastSibling();
                }
            }
        }
    }
}
