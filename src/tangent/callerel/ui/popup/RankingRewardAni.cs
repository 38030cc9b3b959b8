/*
 * Shows a ranking reward popup with the rank number, the reward item's icon and count, and the
 * player's current character model holding a trophy in a ready pose. Open fills the texts,
 * acquires the model from ResourceManager and pushes itself on the back-button stack. A tap or the
 * back button closes it, which releases the model and runs the close callback once. The start and
 * end character-model events are dispatched around acquiring and releasing the model.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.callerel.data;
using tangent.callerel.resource;
using tangent.callerel.sound;

namespace tangent.callerel.ui.popup
{
    public class RankingRewardAni : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        // Animation
        public GameObject ObjTrophy;
        private GameObject m_characterModel;
        public Transform i_tfmTom;

        // UI Param
        public Text i_txtRank;
        public Image i_imgRewardIcon;
        public Text i_txtRewardCount;

        private RankingRewardAni.ONCLOSE m_fnOnClose;
        private bool m_bOpened;

        private bool m_bIgnoreTap;

        private void Awake()
        {
            // Open sets m_bOpened before activating, so the Awake triggered by that activation
            // leaves the popup shown.
            if (!m_bOpened)
                gameObject.SetActive(false);
        }

        /// <summary>
        /// Called with no arguments, it shows rank 99 and a count of 9999 for item 2.
        /// </summary>
        public void Open(int nRank = 99, int nRewardItemID = 2, int nRewardItemCount = 9999,
                         ONCLOSE fnOnClose = null)
        {
            Debug.Log("RankingRewardAni_Open==============");

            m_fnOnClose = fnOnClose;
            m_bOpened = true;
            gameObject.SetActive(true);

            BackButtonHandler.Instance.Push(this, false);

            Init(nRank, nRewardItemID, nRewardItemCount);
            AttachTom();
        }

        private void Close()
        {
            m_bOpened = false;
            BackButtonHandler.Instance.Pop(this);
            gameObject.SetActive(false);

            // The model is released after the popup is hidden; the callback runs last and is
            // cleared so it fires at most once.
            DetachTom();

            // call callback
            if (m_fnOnClose != null)
            {
                m_fnOnClose();
                m_fnOnClose = null;
            }
        }

        //
        // Method - OnClick_BackButton
        //
        public void OnClick_BackButton()
        {
            OnClick_Tap();
        }

        //
        // Method - OnClick listener
        //
        public void OnClick_Tap()
        {
            if (m_bIgnoreTap)
                return;

            Close();
        }

        private void Init(int nRank, int nRewardItemID, int nRewardItemCount)
        {
            // Rank
            i_txtRank.text = nRank.ToString();

            // Reward Icon
            ItemData objItemData = ItemDataManager.Instance.GetById(nRewardItemID);
            i_imgRewardIcon.sprite = objItemData.IconSprite;

            // Reward Count
            i_txtRewardCount.text = nRewardItemCount.ToString();
        }

        private void AttachTom()
        {
            // Dispatched before the model is acquired; DetachTom dispatches the matching end
            // event.
            ResourceManager.Instance.DispatchUIStartUsingCharacterModelsEvent();
            m_characterModel = ResourceManager.Instance.AcquireUICharacterModel(this, MyInfo.Instance.CurrentCharacterID, MyInfo.Instance.CurrentCostumeID);
            // worldPositionStays false places the model relative to i_tfmTom rather than keeping
            // its world position.
            m_characterModel.transform.SetParent(i_tfmTom, false);
            m_characterModel.SetActive(true);

            GameObject objSlot_Trophy = Util.FindChildIncludingDeactivated(m_characterModel.transform, "Dummy_trophy").gameObject;
            GameObject objCreatedTrophy = null;
            try
            {
                // Transform.Find returns null when no child named trophy exists, so reading
                // .gameObject throws; the empty catch leaves objCreatedTrophy null for the branch
                // below.
                objCreatedTrophy = objSlot_Trophy.transform.Find("trophy").gameObject;
            }
            catch
            {
            }
            // 트로피 오브젝트가 없을 경우 Slot에 집어 넣는다.
            if(objCreatedTrophy == null)
            {
                objCreatedTrophy = Instantiate(ObjTrophy, Vector3.zero, Quaternion.identity) as GameObject;
                // Instantiate adds "(Clone)" to the name; copying the prefab's name keeps it
                // plain.
                objCreatedTrophy.name = ObjTrophy.name;
                // Setting parent this way keeps the world transform, so the local values are reset
                // next to seat the trophy exactly on the slot at 70% scale.
                objCreatedTrophy.transform.parent = objSlot_Trophy.transform;

                objCreatedTrophy.transform.localRotation = Quaternion.identity;
                objCreatedTrophy.transform.localPosition = Vector3.zero;
                objCreatedTrophy.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }
            
            Animator anim = m_characterModel.GetComponent<Animator>();
            anim.Play("tom_ranking_ready");
        }

        private void DetachTom()
        {
            if (m_characterModel != null)
            {
                ResourceManager.Instance.ReleaseCharacterModel(this, m_characterModel);
                m_characterModel = null;
            }
            // Sent even when no model was held, so each Close ends with the end event.
            ResourceManager.Instance.DispatchUIEndUsingCharacterModelsEvent();
        }

        public delegate void ONCLOSE();
    }
}
