/*
 * A store popup that lists game-cash products and registers on the back-button stack while open.
 * The list is built on the first Open only and is kept across closes. Close pops and hides, while
 * CloseForce hides without touching the stack.
 */
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.item;
using tangent.callerel.ui.lobby.store;
using UnityEngine;

namespace tangent.callerel.ui.popup
{
    public class AssetStore : MonoBehaviour
       , BackButtonHandler.IBackButtonReceiver
    {
        public Transform i_tfmItemHolder;
        public RegularProductList i_objRegularProductList;

        private bool m_bInit;

        private bool m_bOpened;

        void Awake()
        {
            // This runs on first activation, inside Open's SetActive(true), so the list is still
            // built during that same Open.
            m_bInit = false;
            if (!m_bOpened)
                gameObject.SetActive(false);
        }

        public void Open()
        {
            Debug.Log("AssetStore_Open================");
            BackButtonHandler.Instance.Push(this);

            m_bOpened = true;
            gameObject.SetActive(true);
            if (!m_bInit)
            {
                SetData();
                m_bInit = true;
            }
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

        void SetData()
        {
            // Existing children are removed before RegularProductList fills the holder with
            // GAME_CASH products.
            GameObjectTool.RemoveAllChild(i_tfmItemHolder);

            CreateAssetProductList();
        }

        void CreateAssetProductList()
        {
            i_objRegularProductList.SetData(i_tfmItemHolder, ITEM_CATEGORY_TYPE.GAME_CASH, null);
        }
    }
}
