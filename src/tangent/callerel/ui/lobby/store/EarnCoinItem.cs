/*
 * One entry of the earn-coin list, showing an item icon, title, description and reward. A click
 * records the entry with EarnCoinManager, removes the row and opens the entry's URI.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.callerel.data;
using tangent.callerel.resource;

namespace tangent.callerel.ui.lobby.store
{
    public class EarnCoinItem : MonoBehaviour
    {
        public Image i_imgItemIcon;
        public Text i_txtTitle;
        public Text i_txtDescription;
        public Image i_imgRewardIcon;
        public Text i_txtRewardCount;

        private EarnCoinData m_objData;

        public void SetData( EarnCoinData objData )
        {
            m_objData = objData;

            // RewardItemID holds an ITEM_PREDEFINED_ID name, and Enum.Parse throws if it is not
            // one.
            tangent.callerel.item.ITEM_PREDEFINED_ID eId = (tangent.callerel.item.ITEM_PREDEFINED_ID)System.Enum.Parse( typeof( tangent.callerel.item.ITEM_PREDEFINED_ID ) , objData.RewardItemID );
            i_imgItemIcon.sprite = Resources.Load<Sprite>( "Sprite/StoreProductIcon/" + objData.ItemIconID );
            i_txtTitle.text = objData.Title;
            i_txtDescription.text = objData.Description;
            i_imgRewardIcon.sprite = ItemDataManager.Instance.GetById( eId ).IconSprite;

            i_txtRewardCount.text = objData.RewardItemCount.ToString();
        }

        public void OnClick()
        {
            EarnCoinManager.Instance.Get( m_objData );
            // Destroy is deferred to the end of the frame, so m_objData can still be read for
            // OpenURL.
            Destroy( this.gameObject );

            Application.OpenURL( m_objData.URI );
        }
    }
}
