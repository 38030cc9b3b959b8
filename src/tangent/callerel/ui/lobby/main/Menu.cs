/*
 * Animates the height of i_rtfmExpand between i_fShrinkSize and i_fExpandSize over i_fTargetTime
 * seconds, toggled by OnClick. Each enable resets it to the shrunk size with no animation running.
 */
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.main {
    public class Menu : MonoBehaviour {
        public RectTransform i_rtfmExpand;
        public float i_fShrinkSize;
        public float i_fExpandSize;
        public float i_fTargetTime;

        bool m_bExpand;
        float m_fRemainTime;
        float m_fDistance;

        private void Start() {
            Init();
        }

        private void OnEnable() {
            Init();
        }

        private void Init() {
            SetSize(i_fShrinkSize);
            m_bExpand = false;
            m_fRemainTime = 0.0f;
            m_fDistance = i_fExpandSize - i_fShrinkSize;
        }

        /// <summary>
        /// Clamping catches the last Update frame, when the remaining time has gone below zero and
        /// the offset overshoots either end.
        /// </summary>
        private void SetSize(float fSize) {
            if (fSize < i_fShrinkSize) {
                fSize = i_fShrinkSize;
            }
            else if (fSize > i_fExpandSize) {
                fSize = i_fExpandSize;
            }

            Vector2 size = new Vector2(i_rtfmExpand.sizeDelta.x, fSize);
            i_rtfmExpand.sizeDelta = size;
        }

        public void OnClick() {
            // A finished animation leaves a negative remainder; treating it as zero gives the next
            // toggle the full duration.
            if (m_fRemainTime < 0.0f) {
                m_fRemainTime = 0.0f;
            }
            // Reversing mid-animation starts from the current height: with time 0.5 and 0.3 left,
            // the reverse gets 0.2, and both directions give an offset of 0.4 of the distance at
            // that point.
            m_fRemainTime = i_fTargetTime - m_fRemainTime;
            m_bExpand = !m_bExpand;
        }

        private void Update() {
            if (m_fRemainTime > 0.0f) {
                m_fRemainTime -= Time.deltaTime;
                float fOffset;
                if (m_bExpand) {
                    fOffset = m_fDistance * (1.0f - m_fRemainTime / i_fTargetTime);
                }
                else {
                    fOffset = m_fDistance * (m_fRemainTime / i_fTargetTime);
                }

                float fSize = i_fShrinkSize + fOffset;
                SetSize(fSize);
            }
        }
    }
}
