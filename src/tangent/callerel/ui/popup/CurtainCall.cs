/*
 * Shows an unlock popup when a costume or wing is obtained. RegisterEvent subscribes to the two
 * inventory events; each handler skips re-adds, stores the IDs and opens the matching view.
 * Opening pushes the popup onto the back-button stack if it was hidden, acquires a UI model owned
 * by this popup and blocks closing for one second. Close is reached from any mouse press in Update
 * or from the back button, does nothing until that hold ends, and then releases both models and
 * pops the stack.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.callerel.resource;
using System.Collections;

namespace tangent.callerel.ui.popup
{
    public class CurtainCall : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public Text i_txtUnlock;
        public GameObject i_objCostume;
        public Text i_txtName;
        public GameObject i_objWing;

        /// <summary>
        /// Gates Close: set false when a view opens and set true by HoldTouchInteraction after its
        /// delay, so an early tap or back press is ignored.
        /// </summary>
        bool m_bActivateTouch = false;

        int m_nCharacterID;
        int m_nCostumeID;

        GameObject m_objCharacterModel;

        int m_nWingID;

        GameObject m_objWingModel;


        public void RegisterEvent()
        {
            CharacterInventory.Event_OnObtainCostume += OnObtainCostume;
            VehicleInventory.Event_OnObtainWing += OnObtainWing;
        }

        void OnObtainCostume(int nCharacterID, int nCostumeID, bool bReadd)
        {
            // Events flagged bReadd return here, so only new unlocks open the popup.
            if (bReadd) return;

            m_nCharacterID = nCharacterID;
            m_nCostumeID = nCostumeID;

            OpenCostume();
        }

        void OnObtainWing(int nWingID, bool bReadd)
        {
            if (bReadd) return;

            m_nWingID = nWingID;
            
            OpenWing();
        }

        void OpenCostume()
        {
            // The push happens only while hidden, so a second unlock that arrives while the popup
            // is showing reuses its stack entry instead of pushing again.
            if (!gameObject.activeSelf)
                BackButtonHandler.Instance.Push(this, false);
            gameObject.SetActive(true);

            // Reset here so the one-second hold starts over for this unlock, even if an earlier
            // hold had already ended.
            DisableTouch();

            i_txtUnlock.enabled = true;
            i_txtUnlock.text = LocalizationManager.Instance.GetPhrase("UI", "CURTAINCALL_UNLOCK_COSTUME").Text;

            string strID = CostumeDataManager.CostumeIDString(m_nCharacterID, m_nCostumeID);
            string strName = CostumeNameManager.Instance.GetNameByID(strID);

            i_txtName.text = strName;
            
            // The model is acquired with this popup as owner, and Close releases it with the same
            // owner; a model still shown from an earlier unlock is released first.
            ResourceManager.Instance.ReleaseCharacterModel(this, m_objCharacterModel);
            m_objCharacterModel = ResourceManager.Instance.AcquireUICharacterModel(this, m_nCharacterID, m_nCostumeID);

            if (m_objCharacterModel != null && i_objCostume != null)
            {
                InitCharacterModel(m_objCharacterModel, i_objCostume);
            }
            
            StartCharacterAnimation();

            StartCoroutine(HoldTouchInteraction(1.0f));
        }

        void OpenWing()
        {
            if (!gameObject.activeSelf)
                BackButtonHandler.Instance.Push(this, false);
            gameObject.SetActive(true);

            DisableTouch();

            string strID = VehicleDataManager.VehicleIDString(m_nWingID);
            string strName = VehicleDataManager.Instance.GetVehicleData(m_nWingID).DisplayString;

            i_txtName.text = strName;

            // The wing view hides the unlock text that the costume view turns on.
            i_txtUnlock.enabled = false;

            // Same owner-based release-then-acquire as the costume view, with 0 passed as the
            // third argument.
            ResourceManager.Instance.ReleaseVehicleModel(this, m_objWingModel);
            m_objWingModel = ResourceManager.Instance.AcquireUIVehicleModel(this, m_nWingID, 0);

            if (m_objWingModel != null)
            {
                InitWingModel(m_objWingModel, i_objWing);
            }

            StartCoroutine(HoldTouchInteraction(1.0f));
        }

        IEnumerator HoldTouchInteraction(float sec)
        {
            yield return new WaitForSeconds(sec);

            EnableTouch();
        }

        void Close()
        {
            if (!m_bActivateTouch) return;

            // Each model field is set to null after release, so a repeated Close skips releases
            // already done.
            if (m_objCharacterModel != null)
            {
                ResourceManager.Instance.ReleaseCharacterModel(this, m_objCharacterModel);
                m_objCharacterModel = null;
            }

            if(m_objWingModel != null)
            {
                ResourceManager.Instance.ReleaseVehicleModel(this, m_objWingModel);
                m_objWingModel = null;
            }


            BackButtonHandler.Instance.Pop(this);
            gameObject.SetActive(false);
        }

        void InitWingModel(GameObject _wingModel, GameObject _objContainer)
        {
            // SetParent with worldPositionStays false places the model by its local transform
            // inside the container; its rotation is then zeroed in world space.
            _wingModel.transform.SetParent(_objContainer.transform, false);
            _wingModel.transform.eulerAngles = Vector3.zero;
            _wingModel.SetActive(true);
        }

        void InitCharacterModel(GameObject _characterModel, GameObject _objContainer)
        {
            // Turning gravity off keeps the physics body from pulling the model down out of the UI
            // container.
            Rigidbody _rigidbody = _characterModel.GetComponent<Rigidbody>();
            if (_rigidbody != null)
            {
                _rigidbody.useGravity = false;
            }

            _characterModel.transform.SetParent(_objContainer.transform, false);
            _characterModel.SetActive(true);
        }

        public void StartCharacterAnimation()
        {
            if (m_objCharacterModel != null)
            {
                Animator _animator = m_objCharacterModel.GetComponent<Animator>();
                if (_animator != null)
                {
                    _animator.Play("idle0");
                }
            }
        }

        void EnableTouch()
        {
            m_bActivateTouch = true;
        }

        void DisableTouch()
        {
            m_bActivateTouch = false;
        }

        public void OnClick_BackButton()
        {
            Close();
        }

        private void Update()
        {
            // Update runs only while the object is active, so any primary mouse press during
            // display tries to close; Close drops it during the hold.
            if (Input.GetMouseButtonDown(0))
            {
                Close();
            }
        }
    }
}
