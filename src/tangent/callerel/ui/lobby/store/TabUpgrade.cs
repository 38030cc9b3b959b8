/*
 * Store tab for upgrades: on its first open it clears its holder and fills it with UPGRADE
 * category products through RegularProductList; later opens keep those rows.
 */
using UnityEngine;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.item;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.store
{
    public class TabUpgrade : TabWindow
    {
        public Transform i_tfmItemHolder;

        // Event
        public EventProductList i_objEventProductList;

        // Regular
        public RegularProductList i_objRegularProductList;

        /// <summary>
        /// False from Awake until the first SetData, which limits the build to once.
        /// </summary>
        private bool m_bInit;

        void Awake()
        {
            m_bInit = false;
        }
        
        protected override void OnOpen()
        {
            if(!m_bInit)
            {
                SetData();

                m_bInit = true;
            }
        }

        void SetData()
        {
            GameObjectTool.RemoveAllChild(i_tfmItemHolder);

            CreateRegularProductList();
        }

        /// <summary>
        /// Puts event rows into the same holder; EventProductList.SetData also sets the shared
        /// register time that event countdowns read.
        /// </summary>
        void CreateEventProductList()
        {
            i_objEventProductList.SetData(i_tfmItemHolder);
        }

        void CreateRegularProductList()
        {
            string strTitle = LocalizationManager.Instance.GetPhrase("UI", "SHOP_SUBTITLE_UPGRADE").Text;
            i_objRegularProductList.SetData(i_tfmItemHolder, ITEM_CATEGORY_TYPE.UPGRADE, strTitle);
        }
    }


}
