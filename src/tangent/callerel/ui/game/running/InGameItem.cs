/*
 * Drives one slot in the running-item bar. A slot can show a countdown gauge for a timed item, an
 * optional blinking cooldown ("inhibit") phase after the time runs out, or a blinking disabled
 * display. SetData must run before StartPlay or DisablePlay, because it stores the duration, block
 * flag, inhibit time and the callbacks the coroutines call when they end. PlayTimeGauge counts
 * down, then Timeout either hides the slot at once or starts PlayInhibit, and tells the owner
 * through a callback whether the slot can be dropped now. Pause, Resume, SetBlock, Restart and
 * Cancel only set flags that the coroutines read each frame.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib;
using tangent.callerel.item;
using tangent.callerel.resource;
using tangent.callerel.data;

namespace tangent.callerel.ui.game.running
{
    public class InGameItem : MonoBehaviour
    {
        /// <summary>
        /// The bool tells the owner whether the slot is already hidden and can be dropped from its
        /// list now, or whether an inhibit phase still follows.
        /// </summary>
        public delegate void ON_CANCEL_RUNNING_ITEM(int nID, bool bRemoveImmediate);
        public delegate void ON_EXPIRE_RUNNING_ITEM(int nID, bool bRemoveImmediate);
        public delegate void ON_FINISH_RUNNING_ITEM_INHIBIT(int nID);

        public Image i_imgIcon;
        public Image i_imgDisable;

        public Image i_imgGauge;
        public Text i_txtRemainCount;

        ON_CANCEL_RUNNING_ITEM m_fnOnCancelRunningItem;
        ON_EXPIRE_RUNNING_ITEM m_fnOnExpireRunningItem;
        ON_FINISH_RUNNING_ITEM_INHIBIT m_fnOnFinishInhibitTime;

        float m_fDuration;
        float m_fInhibitTime;

        long m_lRemainCount;

        bool m_bPause;
        bool m_bRestart;
        bool m_bCancel;
        bool m_bBlock;

        int m_nID;
        /// <summary>
        /// True only while DisableItem's blink loop runs. The list reads it to refuse a second
        /// disabled slot for the same id.
        /// </summary>
        bool m_bDisable;

        public int ID { get { return m_nID; } }
        public bool IsDisable { get { return m_bDisable; } }

        public void SetData (int nID, float fDuration, bool bBlock, float fInhibitTime, long lRemainCount, ON_CANCEL_RUNNING_ITEM fnOnCancelRunningItem, ON_EXPIRE_RUNNING_ITEM fnOnExpireRunningItem, ON_FINISH_RUNNING_ITEM_INHIBIT fnOnFinishInhibitTime = null)
        {
            m_nID = nID;
            m_fDuration = fDuration;
            m_bBlock = bBlock;
            m_fInhibitTime = fInhibitTime;
            m_lRemainCount = lRemainCount;
            m_fnOnCancelRunningItem = fnOnCancelRunningItem;
            m_fnOnExpireRunningItem = fnOnExpireRunningItem;
            m_fnOnFinishInhibitTime = fnOnFinishInhibitTime;

            i_txtRemainCount.text = lRemainCount.ToString();
            // A negative count, such as the list's default of -1, hides the counter, so only items
            // with a real count show a number.
            i_txtRemainCount.gameObject.SetActive(lRemainCount >= 0);

            i_imgIcon.sprite = ResourceManager.Instance.GetIcon(nID);
        }

        public void StartPlay ()
        {
            m_bPause = false;
            m_bRestart = false;
            m_bCancel = false;
            i_imgDisable.gameObject.SetActive(false);
            // The gauge's parent holds the gauge visuals. StartPlay shows them for the countdown,
            // and DisableItem hides them.
            i_imgGauge.transform.parent.gameObject.SetActive(true);
            StartCoroutine(PlayTimeGauge());
        }

        public void DisablePlay ()
        {
            StartCoroutine(DisableItem());
        }

        public void Restart ()
        {
            m_bRestart = true;
        }

        public void Cancel ()
        {
            m_bCancel = true;
        }

        private IEnumerator DisableItem ()
        {
            m_bDisable = true;

            float blinkInterval = 0.3f;
            int blinkCount = 0;
            int blinkLimit = 8;

            bool bOnOff = true;
            i_imgIcon.gameObject.SetActive(true);
            i_imgGauge.transform.parent.gameObject.SetActive(false);
            // Starting with bOnOff true, the first toggle turns the overlay off, so eight toggles
            // end with it shown just before Hide.
            while(blinkCount++ < blinkLimit) 
            {
                i_imgDisable.gameObject.SetActive(bOnOff = !bOnOff);
                yield return new WaitForSeconds(blinkInterval);
            }

            Hide();
            m_bDisable = false;
            // Reports the disabled slot as cancelled with immediate removal, because Hide has
            // already deactivated it.
            m_fnOnCancelRunningItem(m_nID, true);

            yield return null;
        }

        private IEnumerator PlayTimeGauge ()
        {
            yield return null;

            float fRemainTime = m_fDuration;

            while(fRemainTime > 0.0f && !m_bCancel)
            {
                // During the gold pocket the remaining time and the gauge stay frozen, and a
                // pending Restart waits until it ends. Cancel still ends the loop, because the
                // while condition is checked on every pass.
                if (GameDataManager.Instance.RunningData.isGoldPocket)
                {
                    yield return null;
                    continue;
                }

                if(m_bRestart)
                {
                    m_bRestart = false;
                    // Restart refills the whole duration. For example, with 2 s left of 10 s, the
                    // gauge goes back to full 10 s.
                    fRemainTime = m_fDuration;
                }

                // While paused or blocked, time stops counting, but the gauge is still redrawn
                // each frame.
                if(!m_bPause && !m_bBlock)
                {
                    fRemainTime -= Time.deltaTime;

                    if(fRemainTime < 0.0f)
                    {
                        // Clamped so the fill never goes below zero. The loop then exits on its
                        // next check.
                        fRemainTime = 0.0f;
                    }

                    // Frame time is cut down to whole milliseconds, so 0.0166 s reports 16.
                    int nElapsedMilliSeconds = (int)(Time.deltaTime * 1000.0f);

                    UserTaskManager.Instance.OnUsingRunningItemDeltaTime(m_nID, nElapsedMilliSeconds);
                }

                // Fill runs from 1 down to 0. For example, 3 s left of a 12 s duration gives 0.25.
                i_imgGauge.fillAmount = fRemainTime / m_fDuration;

                yield return null;
            }

            Timeout();
        }

        public void Pause ()
        {
            m_bPause = true;
        }

        public void Resume ()
        {
            m_bPause = false;
        }

        public void SetBlock (bool bBlock)
        {
            m_bBlock = bBlock;
        }

        private void Timeout ()
        {
            bool bPlayInhibit = false;

            // With an inhibit time the slot stays visible for the cooldown blink, and its removal
            // waits for FinishInhibit. Otherwise the slot is hidden now.
            if(m_fInhibitTime > 0.0f)
            {
                bPlayInhibit = true;
                StartCoroutine(PlayInhibit());
            }
            else
            {
                Hide();
            }

            // Both callbacks depend on the expire callback being set. A cancelled slot takes the
            // cancel path even if its time also ran out.
            if(m_fnOnExpireRunningItem != null)
            {
                if(m_bCancel)
                {
                    m_fnOnCancelRunningItem(m_nID, !bPlayInhibit);
                }
                else
                {
                    m_fnOnExpireRunningItem(m_nID, !bPlayInhibit);
                }
            }
        }

        private IEnumerator PlayInhibit ()
        {
            yield return null;

            i_imgGauge.fillAmount = 0.0f;

            float fBlinkCycle = 0.5f;
            float fProgressTime = 0.0f;
            while(fProgressTime < m_fInhibitTime)
            {
                if(!m_bPause && !m_bBlock)
                {
                    fProgressTime += Time.deltaTime;

                    // With a 0.5 s half-cycle, the icon is hidden for the first half of each
                    // second and shown for the second half. For example, it is hidden at 0.3 s and
                    // shown at 0.7 s.
                    bool bOnOff = fProgressTime % (fBlinkCycle * 2) > fBlinkCycle;
                    i_imgIcon.gameObject.SetActive(bOnOff);
                }

                yield return null;
            }

            // FinishInhibit hides the whole slot first. The icon is then turned back on, so a
            // reused slot does not start with its icon off.
            FinishInhibit();
            i_imgIcon.gameObject.SetActive(true);
        }

        private void FinishInhibit ()
        {
            Hide();
            // There is no null check here, so a slot given a positive inhibit time needs this
            // callback set in SetData.
            m_fnOnFinishInhibitTime(m_nID);
        }

        private void Hide ()
        {
            // Deactivating the object makes it an inactive grid child again, which is what
            // InGameItemList looks for when it takes a slot.
            gameObject.SetActive(false);
        }
    }
}
