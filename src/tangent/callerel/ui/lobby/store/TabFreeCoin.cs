/*
 * Store tab that, on its first open only, clears its holder and lets EarnCoinList fill it; later
 * opens keep the existing rows.
 */
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.item;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.store
{
    public class TabFreeCoin : TabWindow
    {
        public Transform i_tfmItemHolder;
        public EarnCoinList i_objEarnCoinList;

        /// <summary>
        /// Reset in Awake and set after the first build, so reopening the tab does not rebuild it.
        /// </summary>
        private bool m_bInit;

        void Awake()
        {
            m_bInit = false;
        }

        protected override void OnOpen()
        {
            if (!m_bInit)
            {
                SetData();

                m_bInit = true;
            }
        }

        void SetData()
        {
            GameObjectTool.RemoveAllChild(i_tfmItemHolder);

            i_objEarnCoinList.SetData(i_tfmItemHolder);
        }
    }
}
