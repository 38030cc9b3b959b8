/*
 * Store row for a currency product: icon, name, a value line with the total amount and the item
 * name, and the price drawn by the base SetPrice.
 */
using tangent.gamelib;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.gamelib.localization;
using tangent.callerel.resource;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.store
{
    public class StoreProductItem : ProductItem, IRegularProductItem
    {
        public Image i_imgIcon;
        public Text i_txtName;
        public Text i_txtValue;

        public void SetData(ProductData objData)
        {
            m_objProductData = objData;

            // TEXT VALUE
            string strValue = string.Format("{0:N0} {1}",
                                                objData.Count + objData.BonusCount,
                                                objData.ItemData.DisplayString );

            SetData(objData.ID, objData.DisplayString, strValue);
        }

        void SetData(int nProductID, string strName, string strValue)
        {
			// The icon is looked up by product ID, not item ID, under
			// Resources/Sprite/StoreProductIcon; Resources.Load returns null if no such sprite
			// exists.
			this.i_imgIcon.sprite = Resources.Load<Sprite>("Sprite/StoreProductIcon/"+nProductID);
            
			this.i_txtName.text = strName;
            this.i_txtValue.text = strValue;

            SetPrice();
        }

    }
}
