/*
 * Store row that sells skipping one sub-mission of the current set. SetData maps the mission to a
 * skip-ticket item for the icon and name, shows the mission text, and shows the payment icon and
 * price from the mission's skip type and price. The purchase click hands the mission to
 * MissionManager.SkipMission and reacts to the result it returns.
 */
using System;
using tangent.gamelib;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.gamelib.localization;
using tangent.callerel.resource;
using tangent.callerel.ui.lobby;
using tangent.callerel.ui.popup;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.store
{
    public class SkipSubMissionProductItem : MonoBehaviour
    {
        public Image i_imgIcon;
        public Text i_txtName;
        public Text i_txtState;

        public Image i_imgPaymentIcon;
        public Text i_txtPrice;

        // 미션의 정보
        private Mission m_objSubMission;

        public void SetData(Mission objSubMission)
        {
            m_objSubMission = objSubMission;

            // Ticket IDs run in sequence from SKIP_TICKET_1, so a mission with Index 2 uses
            // SKIP_TICKET_1 + 2.
            int nItemID            = (int)ITEM_PREDEFINED_ID.SKIP_TICKET_1 + objSubMission.Index;
            string strItemName     = ItemDataManager.Instance.GetById(nItemID).DisplayString;
            string strState        = objSubMission.DisplayString;
            // The skip type's numeric value is also the item ID whose icon shows the currency.
            int    nPaymentType    = (int)objSubMission.eSkipType;
            int    nPrice          = objSubMission.SkipPrice;

            SetData(nItemID, strItemName, strState, nPaymentType, nPrice);
        }

        void SetData(int nItemID, string strName, string strState, int nPaymentType, int nPrice)
        {
            this.i_imgIcon.sprite = ResourceManager.Instance.GetIcon(nItemID);
            this.i_txtName.text = strName;
            this.i_txtState.text = strState;

            this.i_imgPaymentIcon.sprite = ResourceManager.Instance.GetIcon(nPaymentType);
            this.i_txtPrice.text = nPrice.ToString();
        }

        // 구매 검증은 구매버튼에 달려있는 리스너가 호출한다.
        public void OnClick_Purchase()
        {
            Debug.LogWarning("SkipSubMissionProductItem::OnClick_Purchase()");

            BUY_RESULT_TYPE eBuyResultType = MissionManager.Instance.SkipMission(m_objSubMission);

            if (eBuyResultType == BUY_RESULT_TYPE.SUCCESS)
            {
                Debug.LogWarning("Success to purchase");
                return;
            }

            // Fail
            if (eBuyResultType == BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_COIN)
            {
                Debug.LogWarning("Not enough coins");

                // Only a coin shortage opens the not-enough-asset popup; other failure results
                // return with no visible response.
                PopupManager.Instance.i_objNotEnoughAsset.Open(
                    (ITEM_PREDEFINED_ID)m_objSubMission.eSkipType, m_objSubMission.SkipPrice, null);
                
                // This runs after Open, so the child Text named "Text_Description" ends up holding
                // the fixed literal below.
                Text[] aryText = PopupManager.Instance.i_objNotEnoughAsset.GetComponentsInChildren<Text>();

                for (int i=0; i<aryText.Length; i++)
                {
                    if (aryText[i].name == "Text_Description")
                    {
                        aryText[i].text = "金币不足！";
                    }
                }
            }
             
        }
    }

}
