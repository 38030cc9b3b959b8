/*
 * Runs a popup that opens queued mystery boxes one after another. It takes each reward from
 * MysteryBoxManager and closes once none is left. A small state machine drives it: ChangeState
 * first runs the cleanup the previous state stored in m_fnFinishState, then starts the new state,
 * and GoNextState steps to the next enum value. Taps and the back button advance the state unless
 * m_bIgnoreTap is set, while coroutines that poll the Animator advance it when a named animation
 * state is reached. Open must be called first, since it supplies the close callback and triggers
 * Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using tangent.callerel.data;
using tangent.callerel.resource;
using tangent.gamelib;
using tangent.callerel.sound;
using tangent.callerel.ui.popup;

namespace tangent.callerel.ui.popup
{
    public class OpenMysteryBox : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public GameObject i_objReward;

        public Text i_txtRewardName;

        public Text i_txtRewardCount;

        public GameObject i_objTapToOpen;

        public GameObject i_objTapToContinue;

        public Transform i_tfmItem;

        public Animator i_animMysteryBox;

        /// <summary>
        /// Name of the Animator layer whose current state the polling coroutines inspect; Init
        /// resolves it to an index.
        /// </summary>
        public string i_strAnimationLayerName;

        /// <summary>
        /// PrepareToStart and Open are played directly; ReadyToOpen and FinishOpen are only waited
        /// for, and FinishOpen is also forced when a tap skips the opening.
        /// </summary>
        public string i_strState_PrepareToStart;

        public string i_strState_ReadyToOpen;

        public string i_strState_Open;

        public string i_strState_FinishOpen;

        private OpenMysteryBox.ONCLOSE m_fnOnClose;

        private bool m_bOpened;

        /// <summary>
        /// While true, taps and the back button are dropped; every state change resets it to false.
        /// </summary>
        private bool m_bIgnoreTap;
        /// <summary>
        /// Cleanup for the current state, run by ChangeState before it enters the next one.
        /// </summary>
        private OpenMysteryBox.FINISH_STATE m_fnFinishState;

        /// <summary>
        /// Reward being shown; a null from the manager means no box is left.
        /// </summary>
        private MysteryBoxManager.MysteryBoxReward m_objReward;

        private int m_nAnimatorLayerIndex;
        private void Awake()
        {
            // Open sets m_bOpened before activating the object, so the Awake run by that first
            // activation keeps it visible; otherwise the popup starts hidden.
            if (!this.m_bOpened)
            {
                base.gameObject.SetActive(false);
            }
        }

        public void Open(OpenMysteryBox.ONCLOSE fnOnClose)
        {
            Debug.Log("OpenMysteryBox_Open===============");
            this.m_fnOnClose = fnOnClose;
            this.m_bOpened = true;
            base.gameObject.SetActive(true);
            // Registers with the back-button stack so the device back key acts like a tap; Close
            // pops it again.
            BackButtonHandler.Instance.Push(this, false);
            this.Init();
        }

        private void Close()
        {
            this.m_bOpened = false;
            BackButtonHandler.Instance.Pop(this);
            base.gameObject.SetActive(false);
            if (this.m_fnOnClose != null)
            {
                // The callback is cleared after running, so it fires at most once per Open.
                this.m_fnOnClose();
                this.m_fnOnClose = null;
            }
        }

        public void OnClick_BackButton()
        {
            this.OnClick_Tap();
        }

        public void OnClick_Tap()
        {
            if (!this.m_bIgnoreTap)
            {
                this.GoNextState();
            }
        }

        private IEnumerator Play_IgnoreTap(float fIgnoreTime)
        {
            this.m_bIgnoreTap = true;
            yield return new WaitForSeconds(fIgnoreTime);
            this.m_bIgnoreTap = false;
            yield break;
        }

        private void Init()
        {
            this.m_objReward = MysteryBoxManager.Instance.PopMysteryBox();
            // Closing on null is how the chain of boxes ends after the last one has been shown.
            if (this.m_objReward == null)
            {
                this.Close();
            }
            else
            {
                this.m_fnFinishState = null;
                // Resolved once per box; the polling coroutines read the layer's current state by
                // this index.
                this.m_nAnimatorLayerIndex = this.i_animMysteryBox.GetLayerIndex(this.i_strAnimationLayerName);
                this.i_objReward.SetActive(false);
                this.i_objTapToOpen.SetActive(false);
                this.i_objTapToContinue.SetActive(false);
                this.AttachItem3D();
                this.ChangeState(OpenMysteryBox.State.PREPARE_TO_START);
            }
        }

        private void AttachItem3D()
        {
            // worldPositionStays false keeps the model's local transform, placing it relative to
            // the item holder.
            ResourceManager.Instance.LoadItemModel(this.m_objReward.ItemID).transform.SetParent(this.i_tfmItem, false);
        }

        private void DetachItem3D()
        {
            // Destroys the model under the holder, then lets Unity free assets that nothing
            // references any more.
            GameObjectTool.RemoveAllChild(this.i_tfmItem);
            Resources.UnloadUnusedAssets();
        }
        /// <summary>
        /// Stays MAX until Init moves it to PREPARE_TO_START.
        /// </summary>
        private OpenMysteryBox.State m_eState = OpenMysteryBox.State.MAX;

        private void ChangeState(OpenMysteryBox.State eState)
        {
            // The leaving state's cleanup runs before the new state can store its own.
            if (this.m_fnFinishState != null)
            {
                this.m_fnFinishState();
                this.m_fnFinishState = null;
            }
            this.m_eState = eState;
            // Each state starts with taps allowed; a state that blocks taps sets the flag again in
            // its Start method.
            this.m_bIgnoreTap = false;
            switch (eState)
            {
                case OpenMysteryBox.State.PREPARE_TO_START:
                    this.Start_PrepareToStart();
                    break;

                case OpenMysteryBox.State.TAP_TO_OPEN:
                    this.Start_TapToOpen();
                    break;

                case OpenMysteryBox.State.OPENING_ANIMATION:
                    this.Start_OpeningAnimation();
                    break;

                case OpenMysteryBox.State.TAP_TO_CONTINUE:
                    this.Start_TapToContinue();
                    break;

                // Stepping past TAP_TO_CONTINUE lands here: Init pops the next box and restarts at
                // PREPARE_TO_START, or closes if none remains.
                case OpenMysteryBox.State.MAX:
                    this.Init();
                    break;
            }
        }

        private void GoNextState()
        {
            // Relies on the enum order, for example TAP_TO_OPEN (1) + 1 gives OPENING_ANIMATION
            // (2).
            this.ChangeState(this.m_eState + 1);
        }

        private void Start_PrepareToStart()
        {
            this.m_fnFinishState = new OpenMysteryBox.FINISH_STATE(this.Finish_PrepareToStart);
            // Taps stay blocked until the ReadyToOpen state is reached and the coroutine advances.
            this.m_bIgnoreTap = true;
            this.i_animMysteryBox.Play(this.i_strState_PrepareToStart);
            base.StartCoroutine(this.Play_WaitToReadyOpen());
        }

        private void Finish_PrepareToStart()
        {
            this.m_bIgnoreTap = false;
        }

        private IEnumerator Play_WaitToReadyOpen()
        {
            // Waits a frame first because Animator.Play takes effect on the next update, so the
            // state info would still show the earlier state.
            yield return null;
            while (!this.i_animMysteryBox.GetCurrentAnimatorStateInfo(this.m_nAnimatorLayerIndex).IsName(this.i_strState_ReadyToOpen))
            {
                yield return null;
            }
            this.GoNextState();
            yield break;
        }

        private void Start_TapToOpen()
        {
            this.m_fnFinishState = new OpenMysteryBox.FINISH_STATE(this.Finish_TapToOpen);
            this.i_objTapToOpen.SetActive(true);
        }

        private void Finish_TapToOpen()
        {
            this.i_objTapToOpen.SetActive(false);
        }

        private void Start_OpeningAnimation()
        {
            SoundManager.Instance.PlayEffect(SoundManager.EFFECT.BoxOpen, null);
            this.m_fnFinishState = new OpenMysteryBox.FINISH_STATE(this.Finish_OpeningAnimation);
            // Taps are ignored for the first 0.5 seconds; after that a tap skips straight to
            // TAP_TO_CONTINUE.
            base.StartCoroutine(this.Play_IgnoreTap(0.5f));
            this.i_animMysteryBox.Play(this.i_strState_Open);
            base.StartCoroutine(this.Play_WaitToFinishOpen());
        }

        /// <summary>
        /// Public entry that advances only while the opening is still playing, so it cannot skip a
        /// later state.
        /// </summary>
        public void OnFinishOpeningAnimation()
        {
            if (this.m_eState == OpenMysteryBox.State.OPENING_ANIMATION)
            {
                this.GoNextState();
            }
        }

        private IEnumerator Play_WaitToFinishOpen()
        {
            yield return null;
            while (!this.i_animMysteryBox.GetCurrentAnimatorStateInfo(this.m_nAnimatorLayerIndex).IsName(this.i_strState_FinishOpen))
            {
                yield return null;
            }
            // This check stops a second advance when a tap or OnFinishOpeningAnimation already
            // moved on; Start_TapToContinue also plays FinishOpen, so the loop would otherwise end
            // during TAP_TO_CONTINUE.
            if (this.m_eState == OpenMysteryBox.State.OPENING_ANIMATION)
            {
                this.GoNextState();
            }
            yield break;
        }

        private void Finish_OpeningAnimation()
        {
        }

        private void Start_TapToContinue()
        {
            this.m_fnFinishState = new OpenMysteryBox.FINISH_STATE(this.Finish_TapToContinue);
            this.i_objReward.SetActive(true);
            this.i_txtRewardName.text = ItemDataManager.Instance.GetById(this.m_objReward.ItemID).DisplayString;
            // For example, an ItemCount of 3 shows "x 3".
            this.i_txtRewardCount.text = string.Format("x {0}", this.m_objReward.ItemCount.ToString());
            this.i_objTapToContinue.SetActive(true);
            // When a tap skipped the opening, this jumps the animation to its final state so it
            // matches the reward display.
            if (!this.i_animMysteryBox.GetCurrentAnimatorStateInfo(this.m_nAnimatorLayerIndex).IsName(this.i_strState_FinishOpen))
            {
                this.i_animMysteryBox.Play(this.i_strState_FinishOpen);
            }
        }

        private void Finish_TapToContinue()
        {
            this.i_objTapToContinue.SetActive(false);
            // Removes this box's item model before Init attaches the next one.
            this.DetachItem3D();
        }

        /// <summary>
        /// Signature of the per-state cleanup stored in m_fnFinishState.
        /// </summary>
        private delegate void FINISH_STATE();

        /// <summary>
        /// Order matters: GoNextState adds one to the value, and MAX means move on to the next box.
        /// </summary>
        private enum State
        {
            PREPARE_TO_START,
            TAP_TO_OPEN,
            OPENING_ANIMATION,
            TAP_TO_CONTINUE,
            MAX
        }

        public delegate void ONCLOSE();
    }
}
