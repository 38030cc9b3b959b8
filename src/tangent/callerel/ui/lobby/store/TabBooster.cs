/*
 * Store tab for boosters. On its first open it sets the localized headings and fills two holders:
 * TICKET and DOGTOY products go into the use-item holder, and UPGRADE products go into the upgrade
 * holder. Later opens leave the built rows as they are.
 */
using System.Collections.Generic;
using UnityEngine;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.item;
using UnityEngine.UI;
using tangent.callerel.data;
using tangent.callerel.resource;

namespace tangent.callerel.ui.lobby.store
{
    public class TabBooster : TabWindow
    {
        public Text i_txtTitle;

        public Transform i_tfmUseItemHolder;
        public Transform i_tfmUpgradeHolder;

        public RegularProductList i_objUseItemProductList;
        public RegularProductList i_objDogtoyProductList;
        public RegularProductList i_objUpgradeProductList;

        public Text i_txtUseItem;
        public Text i_txtUpgrade;

        /// <summary>
        /// Set after the first SetData, so the lists are built once in the component's lifetime.
        /// </summary>
        private bool m_bInit;

        #region 스킵미션 관련
		 private List<GameObject> m_listSubMissionSkipItem;
        #endregion 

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
            #region 텍스트 정보 저장
            i_txtTitle.text = LocalizationManager.Instance.GetPhrase("UI", "BOOSTS_TITLE").Text;


            i_txtUseItem.text = LocalizationManager.Instance.GetPhrase("UI", "BOOSTS_USE_ITEM").Text;
            i_txtUpgrade.text = LocalizationManager.Instance.GetPhrase("UI", "BOOSTS_UPGRADES").Text;
            #endregion
            // Only the use-item holder is cleared before filling; the upgrade holder is not, so
            // SetData relies on m_bInit to run it once.
            GameObjectTool.RemoveAllChild(i_tfmUseItemHolder);
            
            CreateUseItemProductList();

            // Dogtoy rows go into the same holder after the ticket rows, so their order follows
            // these calls.
            CreateDogtoyProductList();

            CreateUpgradeProductList();
        }

        void CreateUseItemProductList()
        {
            string strTitle = LocalizationManager.Instance.GetPhrase("UI", "SHOP_SUBTITLE_SINGLEUSE").Text;
            i_objUseItemProductList.SetData(i_tfmUseItemHolder, ITEM_CATEGORY_TYPE.TICKET, strTitle);
        }


        void CreateDogtoyProductList()
        {
            // Passes a null title; RegularProductList.SetData does not read the title.
            i_objDogtoyProductList.SetData(i_tfmUseItemHolder, ITEM_CATEGORY_TYPE.DOGTOY, null);
        }


        void CreateUpgradeProductList()
        {
            string strTitle = LocalizationManager.Instance.GetPhrase("UI", "SHOP_SUBTITLE_UPGRADE").Text;
            i_objUpgradeProductList.SetData(i_tfmUpgradeHolder, ITEM_CATEGORY_TYPE.UPGRADE, strTitle);
        }
    }
}
