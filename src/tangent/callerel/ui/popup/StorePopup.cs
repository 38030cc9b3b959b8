/*
 * Store popup that fills one item holder with event products followed by regular game-cash
 * products. The list is built once in Awake and rebuilt through the static OnResetData delegate
 * while the popup is open.
 */
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.callerel.sound;
using tangent.callerel.ui.game;
using tangent.callerel.ui.lobby.store;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace tangent.callerel.ui.popup
{
    public class StorePopup : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public Transform i_tfmItemHolder;

        public EventProductList i_objEventProductList;
        public RegularProductList i_objRegularProductList;

        public GameObject i_objRefund;

        public bool IsOpen
        {
            get
            {
                return m_bOpen;
            }
        }

        /// <summary>
        /// Guards Awake so the list and refund visibility are set up only once.
        /// </summary>
        bool m_bInit = false;
        private bool m_bOpen = false;

        public delegate void ON_RESET_DATA();

        /// <summary>
        /// Static, so any code can trigger a rebuild of whichever store popups are open; SetData is
        /// attached in Open and removed in Close.
        /// </summary>
        public static ON_RESET_DATA OnResetData;
        
        void Awake()
        {
            if (!m_bInit)
            {
                this.SetData();
                m_bInit = true;

                // The refund button appears only when the current language string equals the
                // Korean enum name.
                if(string.Compare(LocalizationManager.Instance.Language, SystemLanguage.Korean.ToString()) == 0)
                {
                    i_objRefund.SetActive(true);
                }
                else
                {
                    i_objRefund.SetActive(false);
                }
            }
        }

        void SetData()
        {
            // Clearing the holder first lets SetData run again on reset without duplicating
            // entries; event products are then added ahead of regular ones.
            GameObjectTool.RemoveAllChild(this.i_tfmItemHolder);

            CreateEventProductList();
            CreateRegularProductList();
        }

        void CreateEventProductList()
        {
            this.i_objEventProductList.SetData(this.i_tfmItemHolder);
        }

        void CreateRegularProductList()
        {
            string Title = LocalizationManager.Instance.GetPhrase("UI", "SHOP_SUBTITLE_STORE").Text;
            this.i_objRegularProductList.SetData(this.i_tfmItemHolder, ITEM_CATEGORY_TYPE.GAME_CASH, Title);
        }


        public void Open()
        {
            OnResetData += new ON_RESET_DATA(SetData);
            m_bOpen = true;
            this.gameObject.SetActive(true);
        }

        public void Close()
        {
            // Removal by a new delegate works because delegates compare by target and method; only
            // Close detaches, so calling CloseForce directly leaves SetData subscribed.
            OnResetData -= new ON_RESET_DATA(SetData);
            CloseForce();
        }

        public void CloseForce()
        {
            m_bOpen = false;
            this.gameObject.SetActive(false);

            long lPeanutItem = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.PEANUT);
            long lRemainKeyForContinue = GameDataManager.Instance.RunningData.KeyForContinue;

            // Whichever way the popup closes, the continue element is reset with the current
            // peanut count and remaining continue keys.
            GameUIManager.Instance.i_objContinue.Reset(lPeanutItem, lRemainKeyForContinue, 0.5f);
        }

        public void OnClick_BackButton()
        {
            Close();
        }

        public void OnClick_Close()
        {
            Close();
        }
    }
}
