/*
 * Animates one starting-point item button. It slides in from m_fLeft_X to m_fRight_X, waits, then
 * slides back, and the player can consume the item while it is out. Init must run before Show,
 * because it stores the item and the positions and times the coroutines use. Each tap consumes one
 * unit. Reaching the item's StartingPointConsumeLimit, or running out, sends the button back
 * early. Pause and Resume set the flag that IsPause returns, and the tween and wait helpers
 * receive this object.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib;
using tangent.callerel.item;

namespace tangent.callerel.ui.game.running
{
    public class StartingPointItem : MonoBehaviour, INeedPauseState
    {
        public Button i_btnUse;
        public Image i_imgIcon;
        public Text i_txtCount;

        float m_fLeft_X;
        float m_fRight_X;
        float m_fMoveTime;
        float m_fWaitTime;

        bool m_bPause;

        Item m_objGameItem;
        int m_nUseCount;

        public void Init(Item objGameItem, float fLeft_X, float fRight_X, float fMoveTime, float fWaitTime)
        {
            m_objGameItem = objGameItem;
            i_imgIcon.sprite = objGameItem.IconSprite;
            m_nUseCount = 0;

            m_fLeft_X = fLeft_X;
            m_fRight_X = fRight_X;
            m_fMoveTime = fMoveTime;
            m_fWaitTime = fWaitTime;

            UpdateUI_RemainCount();
        }

        private void UpdateUI_RemainCount ()
        {
            i_txtCount.text = m_objGameItem.Count.ToString();
        }

        public void OnClick_Use ()
        {
            Inventory.Instance.ConsumeItem(m_objGameItem,1);
            UpdateUI_RemainCount();

            m_nUseCount++;

            // For example, with a limit of 2, the second tap starts the slide-out even if units
            // remain.
            if(m_nUseCount >= m_objGameItem.StartingPointConsumeLimit || m_objGameItem.Count == 0)
            {
                StartCoroutine(Play_MoveLeft());
            }
        }

        public void Show ()
        {
            m_bPause = false;
            StartCoroutine(Play_MoveRight());
        }

        public void Pause ()
        {
            m_bPause = true;
        }

        public void Resume ()
        {
            m_bPause = false;
        }

        public bool IsPause ()
        {
            return m_bPause;
        }

        private IEnumerator Play_MoveRight ()
        {
            RectTransform rtfm = GetComponent<RectTransform>();
            rtfm.anchoredPosition = new Vector2 ( m_fLeft_X, rtfm.anchoredPosition.y);
            Vector2 goalPos = new Vector2 ( m_fRight_X, rtfm.anchoredPosition.y);

            yield return StartCoroutine(TweenTool.UIPositionTween(rtfm, goalPos, m_fMoveTime, false, this));

            // Skips the wait when a tap has already disabled the button and started the slide-out.
            if(i_btnUse.enabled == true)
            {
                StartCoroutine(Play_StopAndWait());
            }
        }

        private IEnumerator Play_StopAndWait ()
        {
            yield return StartCoroutine(YieldTool.WaitForSecond(m_fWaitTime, false, this));

            if(i_btnUse.enabled == true)
            {
                StartCoroutine(Play_MoveLeft());
            }
        }

        private IEnumerator Play_MoveLeft ()
        {
            // Disabling the button stops further taps. Play_StopAndWait also checks it, so it does
            // not start a second slide-out.
            i_btnUse.enabled = false;

            RectTransform rtfm = GetComponent<RectTransform>();
            Vector2 goalPos = new Vector2 ( m_fLeft_X, rtfm.anchoredPosition.y);

            yield return StartCoroutine(TweenTool.UIPositionTween(rtfm, goalPos, m_fMoveTime, false, this));
        }
    }
}
