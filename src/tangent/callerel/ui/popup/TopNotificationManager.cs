/*
 * Queues top-of-screen notifications and plays them one at a time; they come from mission,
 * achievement, daily-mission and weekly-event events, or from direct calls. Each entry point asks
 * a matching view to create a TopNotificationData, enqueues it and calls PlayNext. PlayNext starts
 * playback only when nothing is playing. The playback coroutine slides the view down, waits,
 * slides it back up and waits again, then pulls the next entry if the queue is not empty. The
 * static Instance and the event subscriptions are set in Awake, and the subscriptions are removed
 * in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.item;
using UnityEngine;

namespace tangent.callerel.ui.popup
{
    public class TopNotificationManager : MonoBehaviour
    {
        public MessageBox i_objMessageBox;
        public DailyMissionWord i_objDailyMissionWord;
        public CompleteDailyMission i_objCompleteDailyMission;
        public CompleteSubMission i_objCompleteSubMission;
        public CompleteMissionSet i_objCompleteMissionSet;
        public CompleteSubAchievement i_objCompleteSubAchievement;
        public CompleteWeeklyEvent i_objCompleteWeeklyEvent;
        public ReceiveReward i_objReceiveReward;
        public WeeklyRankingReward i_objWeeklyRankingReward;

        /// <summary>
        /// Set in Awake; the last instance to wake overwrites it.
        /// </summary>
        public static TopNotificationManager Instance;

        /// <summary>
        /// Pending entries in arrival order; PlayNext removes from the front.
        /// </summary>
        private Queue<TopNotificationData> m_queueTopNotification;
        /// <summary>
        /// View returned by the current entry's SetData; the move and wait coroutines all read
        /// positions and timings from it, and it is replaced only in PlayNext, which runs only
        /// while nothing plays.
        /// </summary>
        private TopNotification m_objCurrentTopNotification;
        /// <summary>
        /// True from the first statement of Play_TopNotification until its final wait ends;
        /// PlayNext checks it to keep one notification on screen at a time.
        /// </summary>
        private bool m_bPlaying = false;

        void Awake()
        {
            Instance = this;

            m_queueTopNotification = new Queue<TopNotificationData>();

            // The daily-mission events are static and subscribed by type, while the others go
            // through Instance, so those managers' Instance must already exist when this Awake
            // runs.
            DailyMissionDataManager.OnObtainOneLetter += OnObtainOneLetter;
            DailyMissionDataManager.OnCompleteDailyMission += OnCompleteDailyMission;
            MissionManager.Instance.OnMissionComplete += OnCompleteSubMission;
            MissionManager.Instance.OnMissionSetComplete += OnCompleteMissionSet;
            AchievementManager.Instance.OnSubAchievementComplete += OnCompleteSubAchievement;
            WeeklyEventManager.Instance.OnWeeklyEventComplete += OnCompleteWeeklyEvent;
        }

        private void OnDestroy()
        {
            DailyMissionDataManager.OnObtainOneLetter -= OnObtainOneLetter;
            DailyMissionDataManager.OnCompleteDailyMission -= OnCompleteDailyMission;
            MissionManager.Instance.OnMissionComplete -= OnCompleteSubMission;
            MissionManager.Instance.OnMissionSetComplete -= OnCompleteMissionSet;
            AchievementManager.Instance.OnSubAchievementComplete -= OnCompleteSubAchievement;
            WeeklyEventManager.Instance.OnWeeklyEventComplete -= OnCompleteWeeklyEvent;
        }

        public void ShowMessageBox(string strMessage)
        {
            // Enqueue comes before PlayNext because PlayNext dequeues unconditionally when idle,
            // so on an empty queue the new entry is the one it takes.
            m_queueTopNotification.Enqueue(i_objMessageBox.CreateTopNotificationData(strMessage));
            PlayNext();
        }

        private void OnResult_FacebookLogin(bool bSuccess)
        {
            string strMessage = string.Empty;

            ShowMessageBox(strMessage);
        }

        private void OnComplete_FacebookLogout()
        {
            string strMessage = LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_MESSAGE_SUCCESS_LOGOUT_FACEBOOK").Text;
            ShowMessageBox(strMessage);
        }

        public void OnObtainOneLetter()
        {
            m_queueTopNotification.Enqueue(i_objDailyMissionWord.CreateTopNotificationData());
            PlayNext();
        }

        public void OnCompleteDailyMission(DailyMissionRewardData objRewardData)
        {
            m_queueTopNotification.Enqueue(i_objCompleteDailyMission.CreateTopNotificationData(objRewardData));
            PlayNext();
        }

        public void OnCompleteSubMission(MissionSet objMissionSet, Mission objSubMission)
        {
            m_queueTopNotification.Enqueue(i_objCompleteSubMission.CreateTopNotificationData(objSubMission.DisplayString));
            PlayNext();
        }

        public void OnCompleteMissionSet(MissionSet objMissionSet)
        {
            m_queueTopNotification.Enqueue(i_objCompleteMissionSet.CreateTopNotificationData(objMissionSet.RewardResultCount, objMissionSet.RewardKeyCount));
            PlayNext();
        }

        public void OnCompleteSubAchievement(Achievement objAchievement, int nSubIndex)
        {
            m_queueTopNotification.Enqueue(i_objCompleteSubAchievement.CreateTopNotificationData(objAchievement, nSubIndex));
            PlayNext();
        }

        public void OnCompleteWeeklyEvent()
        {
            m_queueTopNotification.Enqueue(i_objCompleteWeeklyEvent.CreateTopNotificationData());
            PlayNext();
        }

        public void ShowReceivedReward(ITEM_PREDEFINED_ID eItemID, int nCount)
        {
            m_queueTopNotification.Enqueue(i_objReceiveReward.CreateTopNotificationData(eItemID, nCount));
            PlayNext();
        }

        public void ShowWeeklyRankingReward(int nRank, int nRewardItemID, int nRewardItemCount)
        {
            m_queueTopNotification.Enqueue(i_objWeeklyRankingReward.CreateTopNotificationData(nRank, nRewardItemID, nRewardItemCount));
            PlayNext();
        }

        #region Display
        private void PlayNext()
        {
            if (m_bPlaying == false)
            {
                // Reached only when idle; the entry taken is the oldest, not necessarily the one
                // just queued.
                TopNotificationData objData = m_queueTopNotification.Dequeue();

                this.m_objCurrentTopNotification = objData.SetData();
                this.m_objCurrentTopNotification.gameObject.SetActive(true);

                // StartCoroutine runs the coroutine up to its first yield immediately, so
                // m_bPlaying is already true when this returns and a second call in the same frame
                // only queues.
                StartCoroutine(Play_TopNotification());
            }
        }
        #endregion

        #region Notification
        /// <summary>
        /// On-screen time is two moves plus two waits; with i_fMoveTime 0.3 and i_fWaitTime 2, a
        /// notification takes 4.6 seconds before the next one starts.
        /// </summary>
        private IEnumerator Play_TopNotification()
        {
            m_bPlaying = true;

            yield return StartCoroutine(Play_MoveDown());
            yield return StartCoroutine(Play_StopAndWait());
            yield return StartCoroutine(Play_MoveUp());
            // The second wait holds the view at its top position before the next entry begins.
            yield return StartCoroutine(Play_StopAndWait());

            m_bPlaying = false;

            // Entries queued during playback are picked up here, one per finished cycle.
            if (m_queueTopNotification.Count > 0)
            {
                PlayNext();
            }
        }

        private IEnumerator Play_MoveDown()
        {
            RectTransform rectTransform = m_objCurrentTopNotification.GetComponent<RectTransform>();
            // Snaps to the top Y first, keeping x, so each notification slides in from the same
            // place wherever it was left.
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, this.m_objCurrentTopNotification.i_fTop_Y);

            Vector2 v2BottomPosition = new Vector2(rectTransform.anchoredPosition.x, this.m_objCurrentTopNotification.i_fBottom_Y);

            yield return StartCoroutine(TweenTool.UIPositionTween(rectTransform, v2BottomPosition, this.m_objCurrentTopNotification.i_fMoveTime));
        }

        private IEnumerator Play_StopAndWait()
        {
            yield return StartCoroutine(YieldTool.WaitForSecond(this.m_objCurrentTopNotification.i_fWaitTime));
        }

        private IEnumerator Play_MoveUp()
        {
            RectTransform rectTransform = m_objCurrentTopNotification.GetComponent<RectTransform>();
            // Tweens from wherever the downward move ended back to the top Y, keeping x.
            Vector2 v2UpPosition = new Vector2(rectTransform.anchoredPosition.x, this.m_objCurrentTopNotification.i_fTop_Y);

            yield return StartCoroutine(TweenTool.UIPositionTween(rectTransform, v2UpPosition, this.m_objCurrentTopNotification.i_fMoveTime));
        }
        #endregion
    }
}
