/*
 * Runs the in-run HUD. It shows the score, score multiplier and coin counters, each sized to fit
 * its text, plus the weekly-event item count, the running-item bar and the starting-point item
 * strip. Awake subscribes to game, countdown, data, inventory and weekly-event events, so the
 * counters follow value changes. Open resets both item lists and draws every counter once. Using a
 * ride from the inventory adds a timed ride slot with a cooldown, and data events add or cancel
 * other timed items. Back and pause requests are ignored after OnTomDead, until ContinueRunning or
 * OnStartRunning clears the flag.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib;
using tangent.callerel.item;
using tangent.callerel.data;
using tangent.callerel.ui.game.countdown;

namespace tangent.callerel.ui.game.running
{

    public class Running : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public GameObject i_objRunningUI;
        public GameObject i_objInputBlockForCountdown;

        public RectTransform i_rtfmScoreMultiplier;
        public Text i_txtScoreMultiplier;

        public RectTransform i_rtfmScore;
        public Text i_txtScore;

        public RectTransform i_rtfmCoin;
        public Text i_txtCoin;

        public Text i_txtWeeklyEventItemCount;

        public InGameItemList i_objInGameItemList;
        public StartingPointItemList i_objStartingPointItemList;

        public BoosterGauge i_objBoosterGauge;

        public GameObject i_objGoldPocketTap;

        /// <summary>
        /// Set by OnTomDead. While it is true, pause requests are dropped.
        /// </summary>
        bool m_bTomDead = false;

        private void Awake ()
        {
            GameUIManager.OnStartRunning += OnStartRunning;
            Countdown.OnStartCountdown += OnStartResumeCountdown;
            Countdown.OnFinishCountdown += OnFinishResumeCountdown;

            GameUIManager.OnResumeRunning += OnResumeRunning;

            GameDataManager.OnChangeCoin += UpdateUI_Coin;
            GameDataManager.OnChangeScore += UpdateUI_Score;
            GameDataManager.OnChangeScoreMultiplier += UpdateUI_ScoreMultiplier;
            GameDataManager.OnObtainRunningItem_NeedTimeoutGauge += OnObtainRunningItem_NeedTimeoutGauge;
            GameDataManager.OnCancelRunningItem += OnCancelRunningItem;

            Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_USE_RIDE, OnUseVehicle);

            WeeklyEventManager.Event_OnObtainWeeklyEventItem += UpdateUI_WeeklyEventItemCount;

            i_objInputBlockForCountdown.SetActive(false);
        }

        public void OnStartRunning ()
        {
            m_bTomDead = false;
            i_objStartingPointItemList.SetData();
        }

        public void OnStartResumeCountdown ()
        {
            
        }

        public void OnFinishResumeCountdown ()
        {
            i_objInputBlockForCountdown.SetActive(false);
        }

        public void Close ()
        {
            // Pops itself from the back-button stack before hiding, matching the Push in Open.
            BackButtonHandler.Instance.Pop(this);
            i_objRunningUI.SetActive(false);
        }

        public void Open ()
        {
            Debug.Log("Running_Open============");
            BackButtonHandler.Instance.Push(this, false);
            i_objRunningUI.SetActive(true);

            // Resetting the running-item list creates its slot list, which must exist before any
            // item event adds a slot.
            i_objInGameItemList.Reset();
            i_objStartingPointItemList.Reset();
            UpdateUI_ScoreMultiplier();
            UpdateUI_Score();
            UpdateUI_Coin();
            UpdateUI_WeeklyEventItemCount();
        }

        public void OnClick_BackButton ()
        {
            OnClick_Pause();
        }

        public void OnClick_Pause ()
        {
            if(m_bTomDead)
            {
                return;
            }
            GameUIManager.Instance.OnClick_Pause();
        }

        public void OnResumeRunning ()
        {
            
        }

        private void UpdateUI_ScoreMultiplier ()
        {
            // The "00" format pads to at least two digits, so 3 gives "03" and 125 gives "125".
            string strMultiplier = string.Format("{0:00}", GameDataManager.Instance.RunningData.ScoreMultiplier);
            i_txtScoreMultiplier.text = strMultiplier;

            int length = strMultiplier.Length;

            if(length < 2)
            {
                length = 2;
            }

            // Width is 36 per character plus 52. For example, "03" gives 124 and "125" gives 160.
            float fWidth = 36f* length + 52f;

            i_rtfmScoreMultiplier.sizeDelta = new Vector2 (fWidth, i_rtfmScoreMultiplier.sizeDelta.y);   
        }

        private void UpdateUI_Score ()
        {
            string strScore = GameDataManager.Instance.RunningData.Score.ToString();
            i_txtScore.text = strScore;

            int length = strScore.Length;

            // Width is 23 per digit plus 42. For example, a score of 12345 gives 157.
            float fWidth = 23f* length + 42f;

            i_rtfmScore.sizeDelta = new Vector2 (fWidth, i_rtfmScore.sizeDelta.y);
        }

        public void OnObtainRunningItem_NeedTimeoutGauge ( int nID, float fDuration )
        {
            // Timed items from data events get no cooldown, and -1 hides their counter.
            i_objInGameItemList.AddItem( nID, fDuration, 0, -1);
        }

        public void OnCancelRunningItem ( int nID )
        {
            i_objInGameItemList.CancelItem(nID);
        }

        public void OnUseVehicle(Item objItem, long lUseCount)
        {
            float fDuration = GameDataManager.Instance.RunningData.RideTime;
            float fInhibit = GameDataManager.Instance.RunningData.RideCooltime;
            long lRemainCount = Inventory.Instance.GetItem(ITEM_PREDEFINED_ID.T_USE_RIDE).Count;

            // Using a ride again while its slot is still listed only restarts that slot's timer.
            i_objInGameItemList.AddItem(ITEM_PREDEFINED_ID.T_USE_RIDE, fDuration, fInhibit, lRemainCount);
        }

        public void UseDisableVehicle()
        {
            float fDuration = GameDataManager.Instance.RunningData.RideTime;
            float fInhibit = GameDataManager.Instance.RunningData.RideCooltime;
            long lRemainCount = Inventory.Instance.GetItem(ITEM_PREDEFINED_ID.T_USE_RIDE).Count;

            // Adds a blinking disabled ride slot. This is skipped when any ride slot is already
            // listed.
            i_objInGameItemList.AddDisableItem(ITEM_PREDEFINED_ID.T_USE_RIDE, fDuration, fInhibit, lRemainCount);
        }

        public void OnExpireRunningItem ()
        {
            
        }

        public void UpdateUI_Coin ()
        {
            string strCoin = GameDataManager.Instance.RunningData.Coin.ToString();
            i_txtCoin.text = strCoin;

            int length = strCoin.Length;

            // Width is 23 per digit plus 61. For example, 250 coins gives 130.
            float fWidth = 23f* length + 61f;

            i_rtfmCoin.sizeDelta = new Vector2 (fWidth, i_rtfmCoin.sizeDelta.y);
        }

        public void UpdateUI_WeeklyEventItemCount()
        {
            // Shown as obtained over target, for example "3/10".
            i_txtWeeklyEventItemCount.text = string.Format("{0}/{1}", WeeklyEventManager.Instance.ObtainItemCount, WeeklyEventManager.Instance.TargetItemCount);
        }

        public void OnTomDead()
        {
            m_bTomDead = true;
            // Pauses every running-item timer and removes the starting-point strip.
            StopRunning();
        }

        private void StopRunning()
        {
            i_objInGameItemList.OnPause_Running();
            i_objStartingPointItemList.Reset();
        }

        public void ContinueRunning()
        {
            m_bTomDead = false;
            // Resumes the timers. The starting-point strip is not rebuilt here.
            i_objInGameItemList.OnResume_Running();
        }

        public void OnStartGoldPocket()
        {
            // Shows the tap prompt for two seconds, then hides it.
            StartCoroutine(AniGoldPocketTap());
        }

        private IEnumerator AniGoldPocketTap()
        {
            i_objGoldPocketTap.SetActive(true);
            yield return new WaitForSeconds(2f);   
            i_objGoldPocketTap.SetActive(false);
        }
    }
}
