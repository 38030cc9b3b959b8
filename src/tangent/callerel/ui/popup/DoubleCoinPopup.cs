/*
 * Popup for the double-coin offer, with the same open and close flow as the other popups here:
 * Awake fills the embedded EventProductItem with set product 1000000 and hides the object unless
 * it was opened, Open pushes onto the back-button stack and shows it, and Close pops before
 * hiding.
 */
using UnityEngine;
using tangent.gamelib;
using tangent.callerel.data;
using tangent.callerel.ui.lobby.store;

namespace tangent.callerel.ui.popup
{
    public class DoubleCoinPopup : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public EventProductItem i_objEventProductItem;

        bool m_bOpened = false;

        void Awake()
        {
            // Filled once in Awake, so the item shows the product data as it was at that moment,
            // not as it is at each Open.
            SetProductData objSetProductData = ProductDataManager.Instance.GetSetProductDataByID(1000000);
            i_objEventProductItem.SetData(objSetProductData);

            if (!m_bOpened)
            {
                gameObject.SetActive(false);
            }
        }

        public void Open()
        {
			Debug.Log("DoubleCoinPopup_Open==============");

			BackButtonHandler.Instance.Push(this);

            m_bOpened = true;
            gameObject.SetActive(true);
            UpdateUI();
        }

        public void Close()
        {
            BackButtonHandler.Instance.Pop(this);
            CloseForce();
        }

        public void CloseForce()
        {
            m_bOpened = false;
            gameObject.SetActive(false);
        }

        public void OnClick_BackButton()
        {
            Close();
        }

        public void OnClick_Close()
        {
            Close();
        }

        void UpdateUI()
        {
			
        }
    }
}
