/*
 * Fills a holder transform with one product item per running product from ProductDataManager, each
 * cloned from i_objSource_ProductItem and given its ProductData through IRegularProductItem.
 */
using UnityEngine;

using tangent.callerel.data;
using tangent.callerel.ui.lobby.store;
using tangent.gamelib;

namespace tangent.callerel.ui.popup
{
    public class RunningProductList : MonoBehaviour
    {
        public GameObject i_objSource_ProductItem;

        protected Transform m_tfmHolder;

        /// <summary>
        /// Existing children are not removed, so each call appends a full list; RunningStore clears
        /// the holder first.
        /// </summary>
        public void SetData(Transform tfmHolder)
        {
            m_tfmHolder = tfmHolder;
            SetItemList();
        }

        private void SetItemList()
        {
            foreach (ProductData objData in ProductDataManager.Instance.GetRunningProductList())
            {
                GameObject objProductItem = AddItem();
                objProductItem.GetComponent<IRegularProductItem>().SetData(objData);
            }
        }

        public GameObject AddItem()
        {
            return GameObjectTool.CreateAndAttach(i_objSource_ProductItem, m_tfmHolder, true);
        }

    }
}
