/*
 * Weekly event popup showing collected versus target item count, raise level, reward box count, a
 * completion mark and a countdown. Init fills the static parts and runs on Open and whenever the
 * manager's week number changes. Update refreshes the countdown every frame while the popup is
 * open.
 */
using tangent.gamelib;
using tangent.callerel.data;
using UnityEngine;
using UnityEngine.UI;


namespace tangent.callerel.ui.popup
{
    public class WeeklyEvent : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public Text i_txtItemCount;
        public Text i_txtRemainTime;
        public Text i_txtRaiseCount;
        public Text i_txtRewardCount;
        public GameObject i_objCheckMark;

        /// <summary>
        /// Set before activation in Open so a first-activation Awake does not hide the popup; it
        /// also gates the per-frame countdown.
        /// </summary>
        private bool m_bOpened = false;

        private System.TimeSpan m_tsRemainTime;

        void Awake()
        {
            // Subscribed from first activation until destroy, so week changes re-run Init even
            // while the popup is hidden.
            WeeklyEventManager.Event_OnChangeWeeklyEventWeekNumber += OnChange_WeeklyEventWeekNumber;
            if (m_bOpened == false)
            {
                this.gameObject.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            WeeklyEventManager.Event_OnChangeWeeklyEventWeekNumber -= OnChange_WeeklyEventWeekNumber;
        }

        public void OnChange_WeeklyEventWeekNumber()
        {
            Init();
        }

        public void Open()
        {
            Debug.Log("WeeklyEvent_Open============");
            
            m_bOpened = true;
            this.gameObject.SetActive(true);
            BackButtonHandler.Instance.Push(this, false);

            Init();
        }

        private void Close()
        {
            m_bOpened = false;
            BackButtonHandler.Instance.Pop(this);
            this.gameObject.SetActive(false);
        }

        public void OnClick_Close()
        {
            Close();
        }

        public void OnClick_BackButton()
        {
            Close();
        }

        private void Init()
        {
            int nObtainItemCount = WeeklyEventManager.Instance.ObtainItemCount;
            int nTargetItemCount = WeeklyEventManager.Instance.TargetItemCount;
            bool bDone = WeeklyEventManager.Instance.IsDone;
            int nRaiseCount = WeeklyEventManager.Instance.RaiseCount;

            i_txtItemCount.text = string.Format("{0} / {1}", nObtainItemCount, nTargetItemCount);
            i_txtRaiseCount.text = string.Format("Raise {0}", nRaiseCount.ToString());
            // The reward box count is looked up from the raise level, not from the item counts.
            i_txtRewardCount.text = string.Format("x{0}", WeeklyEventManager.Instance.GetRewardBoxCount(nRaiseCount));
            i_objCheckMark.SetActive(bDone);

            m_tsRemainTime = System.TimeSpan.MaxValue;

            UpdateUI_RemainTime();
        }

        void Update()
        {
            if (m_bOpened)
            {
                UpdateUI_RemainTime();
            }
        }

        private void UpdateUI_RemainTime()
        {
            // Called each frame while open, before RemainTime is read.
            WeeklyEventManager.Instance.CheckExpire();

            System.TimeSpan tsRemainTime = WeeklyEventManager.Instance.RemainTime;

            // Negative remaining time is clamped to zero so the countdown never shows a negative
            // value.
            if (tsRemainTime < System.TimeSpan.Zero)
                tsRemainTime = System.TimeSpan.Zero;
            
            // The prefix switches to "Next: " once the event is done.
            string strPrefix = (WeeklyEventManager.Instance.IsDone == true) ? "Next: " : "Time: ";

            this.m_tsRemainTime = tsRemainTime;
            // The cast truncates: 2 days 5 hours gives 2 and shows "2 days left", while 23:59:59
            // gives 0 and falls through to the clock format.
            long lTotalDayCount = (long)tsRemainTime.TotalDays;

            string strRemainTime = string.Empty;

            if (lTotalDayCount > 0)
            {
                strRemainTime = string.Format("{0} days left", lTotalDayCount);
            }
            else
            {
                // Hours is the hours component (0–23), which equals the full remaining hours here
                // because a day or more took the branch above; for example, 5h 3m 9s shows
                // 05:03:09.
                strRemainTime = string.Format("{0:00}:{1:00}:{2:00}", tsRemainTime.Hours, tsRemainTime.Minutes, tsRemainTime.Seconds);
            }
            i_txtRemainTime.text = strPrefix + strRemainTime;

        }
    }
}
