/*
 * Instantiates one row for each product of a given category into a holder and passes each row its
 * ProductData through IRegularProductItem, so the source prefab must carry a component that
 * implements that interface. Rows are only appended, so callers clear the holder first when they
 * rebuild it.
 */
using System.Collections.Generic;
using tangent.gamelib;
using tangent.callerel.data;
using UnityEngine;
using UnityEngine.UI;

using tangent.callerel.item;
using tangent.gamelib.localization;

namespace tangent.callerel.ui.lobby.store
{
    public class RegularProductList : MonoBehaviour
    {
        public GameObject i_objSource_ProductItem;

        protected Transform m_tfmHolder;
        protected ITEM_CATEGORY_TYPE m_eType;

        public void SetData(Transform tfmHolder, ITEM_CATEGORY_TYPE eType, string strTitle)
        {
            m_tfmHolder = tfmHolder;
            m_eType = eType;

            SetItemList();
        }

        void SetItemList()
        {
            // Two lists may share one holder; their rows then follow the order in which SetData
            // was called.
            ProductData[] arrayProductData = ProductDataManager.Instance.GetList(m_eType);
            foreach (ProductData objProductData in arrayProductData)
            {
                AddItem().GetComponent<IRegularProductItem>().SetData(objProductData);
            }
        }


        public GameObject AddItem()
        {
            return GameObjectTool.CreateAndAttach(i_objSource_ProductItem, m_tfmHolder, true);
        }

    }
}
