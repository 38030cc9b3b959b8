/*
 * A store row for a dog toy. SetData fills in the icon, name and price, and the buttons show buy,
 * select or equipped depending on ownership and the currently equipped toy. The row listens for
 * inventory ADD events on its item, so its buttons refresh when the item arrives. Selecting a toy
 * re-dispatches ADD for every dog toy so that other rows refresh too.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.callerel.resource;

namespace tangent.callerel.ui.lobby.store
{
    public class DogtoyProductItem : ProductItem , IRegularProductItem
    {
        public Image i_imgIcon;
        public Text i_txtName;
        public Text i_txtState;
        public GameObject i_btnBuy;
        public GameObject i_btnEquip;
        public GameObject i_btnSelect;

        public void SetData( ProductData objData )
        {
            m_objProductData = objData;

            // The listener is keyed by the item ID, so adding that item refreshes this row's
            // buttons.
            AddEventListener_ChangeState( objData.ItemData.ID );

            SetData( objData.ItemData.ID , objData.DisplayString );
            SetButtonState();
            SetStateString();
        }
        private void SetData( int nItemID , string strName )
        {
            i_imgIcon.sprite = ResourceManager.Instance.GetIcon( nItemID );
            i_txtName.text = strName;
            SetPrice();

            // Only for the product whose item ID is 28, a DT_BONE1 is added to the inventory each
            // time this runs.
            if ( 28 == m_objProductData.ItemData.ID )
            {
                Inventory.Instance.AddItem( ITEM_PREDEFINED_ID.DT_BONE1 );
            }
        }

        private void SetButtonState()
        {
            bool bHasItem = Inventory.Instance.HasItem( m_objProductData.ItemData.ID );
            // There are three states: not owned shows buy, owned but not equipped shows select,
            // and owned and equipped shows the equip object.
            bool bEquiping = ( MyInfo.Instance.CurrentDogtoyID == m_objProductData.ItemData.ID );

            i_btnBuy.SetActive( !bHasItem );
            i_btnSelect.SetActive( bHasItem && !bEquiping );
            i_btnEquip.SetActive( bHasItem && bEquiping );
        }
        private void SetStateString()
        {
            string strState = string.Empty;

            // 상태 설정
            strState = LocalizationManager.Instance.GetPhrase( "UI" , "BOOSTS_FLYING_EQUIP_NOTICE" ).Text;

            i_txtState.text = strState;
        }

        // -- Event ---
        public override void OnClick_Purchase()
        {
            InGameTimeManager.Instance.id = m_objProductData.ID;
            InGameTimeManager.Instance.product = m_objProductData;
            Purchase( OnPurchaseResult );
        }
        public void OnPurchaseResult( BUY_RESULT_TYPE eResultType )
        {
            // 성공 하면 장착까지 바로하기
            if ( BUY_RESULT_TYPE.BUY == eResultType )
            {
                OnSelect_Dogtoy();
            }
            // OnResult_Buy runs for every result; on BUY it runs after the toy has been equipped.
            OnResult_Buy( eResultType );
        }
        public void OnClick_Select()
        {
            OnSelect_Dogtoy();
        }
        private void OnSelect_Dogtoy()
        {
            MyInfo.Instance.ChangeDogtoy( m_objProductData.ItemData.ID );
            SetButtonState();

            // 배치한 도그토이 타겟이 플레이어가 되고, 도그토이 액션을 활성화하기 위해 인벤이벤트를 보낸다
            Item[] objDogtoy = Inventory.Instance.GetItemByCategory( ITEM_CATEGORY_TYPE.DOGTOY );
            int n = objDogtoy.Length;
            // Each dog toy gets an ADD dispatch with a count delta of 0, so listeners such as
            // other rows' OnChange_State refresh while inventory amounts stay unchanged. The array
            // is walked from last to first.
            while ( n-- > 0 )
            {
                Inventory.Instance.EventManager.Dispatch( InventoryEventType.ADD , objDogtoy[ n ] , 0 );
            }
        }

        private void AddEventListener_ChangeState( int nID )
        {
            Inventory.Instance.EventManager.AddListener( InventoryEventType.ADD , nID , OnChange_State );
        }
        private void OnChange_State( Item objItem , long lCountDelta )
        {
            SetButtonState();
        }
    }
}
