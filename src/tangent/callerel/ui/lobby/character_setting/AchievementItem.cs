/*
 * Shows one achievement row: name, stage icon and description, a lit star per stage whose reward
 * is taken, and either the next stage's progress and reward or a completed look. SetData stores
 * the Achievement and calls UpdateData. UpdateData picks the stage to show, then moves the row to
 * the top when a reward is waiting or to the bottom when all are taken. OnClick_Reward pays out
 * the shown stage, redraws the row and opens the award popup.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.callerel.ui.popup;
using tangent.gamelib.localization;

namespace tangent.callerel.ui.lobby.character_setting {
    public class AchievementItem : MonoBehaviour {
        // ui
        public Image i_imgCurrentIcon;
        public Image[] i_imgStarOnIcon;
        public Text i_txtName;
        public Text i_txtDescription;

        public Image i_imgProgressBar;
        public Text i_txtProgress;
        public Text i_txtKeyCount;

        public GameObject i_objStarList;
        public GameObject i_objProgress;
        public Button i_btnCollect;
        public GameObject i_objReward;

        // property
        Achievement m_objData;

        /// <summary>
        /// Stage shown in the row: the first stage whose reward is not yet taken, or the last stage
        /// once all are taken.
        /// </summary>
        int m_nCurrentSubDataIndex;

        // ----------------------------------------
        // public
        // ----------------------------------------
        public void SetData(Achievement objData) {
            m_objData = objData;
            UpdateData();
        }

        public bool IsAllComplete() {
            return m_objData.IsAllSubAchievementRewardProvided;
        }

        public void UpdateData() {
            // title.
            i_txtName.text = m_objData.DisplayString;

            if(IsAllComplete()) {
                m_nCurrentSubDataIndex = m_objData.SubAchievementCount - 1;
                // set complete order.
                transform.SetAsLastSibling();
                // change text color.
                ChangeItemText(new Color(0x53 / (float)0xff, 0x67 / (float)0xff, 0x70 / (float)0xff));

                SetLayout(true);
            }
            else {
                // Rewards are taken in stage order, so the provided count is the index of the next
                // stage; e.g. two rewards taken selects stage 2.
                m_nCurrentSubDataIndex = m_objData.SubAchievementRewardProvidedCount;
                SubAchievement subAchievement = m_objData.GetSubAchievement(m_nCurrentSubDataIndex);
                i_txtKeyCount.text = string.Format("x{0}", subAchievement.RewardCount);

                // The cast to int truncates: 2 of 3 gives 0.666 and shows 66%.
                float progress = (float)subAchievement.ProgressCount / (float)subAchievement.CompleteCount;
                i_imgProgressBar.fillAmount = progress;
                i_txtProgress.text = string.Format("{0}%", (int)(progress * 100.0f));

                // A stage can be complete but still waiting for its reward to be collected; such
                // rows go to the top and get an active collect button.
                bool bCollect = subAchievement.IsComplete && !m_objData.isRewardProvided(subAchievement.Index);
                // set order.
                if (bCollect) {
                    transform.SetAsFirstSibling();
                }
                // change text color.
                ChangeItemText(new Color(0x18 / (float)0xff, 0x7A / (float)0xff, 0xA4 / (float)0xff));

                SetLayout(false, bCollect);
            }

            // icon.
            i_imgCurrentIcon.sprite = m_objData.GetSubAchievementIconSprite(m_nCurrentSubDataIndex);
            // Star i is lit when i is below the number of rewards taken; i_imgStarOnIcon needs at
            // least one entry per stage or the indexing throws.
            for (int i = 0; i < m_objData.SubAchievementCount; i++) {
                i_imgStarOnIcon[i].enabled = (i < m_objData.SubAchievementRewardProvidedCount);
            }

            // description.
            i_txtDescription.text = m_objData.GetSubAchievementDisplayString(m_nCurrentSubDataIndex);
        }

        // ----------------------------------------
        // private
        // ----------------------------------------
        private void ChangeItemText(Color color) {
            i_txtName.color = color;
            i_txtDescription.color = color;
        }

        private void SetLayout(bool bCompleteAll, bool bCollect = false) {
            i_objProgress.SetActive(!bCompleteAll);
            i_btnCollect.interactable = (!bCompleteAll && bCollect);
            i_objReward.SetActive(!bCompleteAll);
        }

        // ----------------------------------------
        // eventhandler
        // ----------------------------------------
        public void OnClick_Reward() {
            // need to save the data before provide reward.
            string achievementName = m_objData.DisplayString;
            int rewardStar = m_objData.SubAchievementRewardProvidedCount;
            int rewardItemID = m_objData.RewardItemID;
            // UpdateData below recomputes m_nCurrentSubDataIndex from the provided count, so this
            // reward count and rewardStar, the stars held before this reward, are read first.
            int rewardItemCount = m_objData.GetSubAchievement(m_nCurrentSubDataIndex).RewardCount;

            // provide reward.
            m_objData.ProvideReward(m_nCurrentSubDataIndex);
            
            UpdateData();

            // open award reward popup.
            PopupManager.Instance.i_objAwardReward.Open(achievementName, rewardStar, rewardItemID, rewardItemCount);
        }
    }
}
