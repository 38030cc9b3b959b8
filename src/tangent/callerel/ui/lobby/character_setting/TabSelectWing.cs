/*
 * Lets the player preview every vehicle record as a wing, equip one they own, or buy one they
 * don't. Init runs once, on the first OnOpen. It sorts the records by ID, clones one preview item
 * per wing into the PanelManager_Select, builds the WingList toggles, and maps panel indices back
 * to wing IDs. A pick from the panel or from a toggle ends in OnChange_DisplayWing, which swaps
 * the visible item and refreshes the labels and buttons. Each OnOpen acquires UI models from
 * ResourceManager and parents them into the items, and Close releases them.
 * m_nCurrentDisplayWingID is the shared state that the select, buy, option and model-reload paths
 * all read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using tangent;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.resource;
using tangent.callerel.item;
using tangent.callerel.ui.lobby;
using tangent.callerel.ui.popup;

namespace tangent.callerel.ui.lobby.character_setting
{
    public class TabSelectWing : TabWindow
    {
        [Header("WingList")]
        public Text                             i_txtTitle = null;
        public WingList                         i_wingList = null;
        public PanelManager_Select              i_wingManager = null;
        /// <summary>
        /// Template cloned once per wing in Init. The first child of each clone is handed to the
        /// manager as the display model transform.
        /// </summary>
        public GameObject                       i_objWingItem = null;

        [Header("WingInfo")]
        public Text                             i_txtWingName = null;
        public Image                            i_imgWingPaymentIcon = null;
        public Text                             i_txtWingPrice = null;
        public Button                           i_btnBuy = null;
        public Button                           i_btnSelect = null;
        public Text                             i_txtSelect = null;
        public Text                             i_txtWingInfo = null;

        /// <summary>
        /// Set by OnChange_DisplayOption from ownership, option index and payment type; only that
        /// method reads it.
        /// </summary>
        SELECTBUTTON_STATE                      m_selectBtnState = SELECTBUTTON_STATE.SELECT;
        
        /// <summary>
        /// ID of the wing whose preview item is active.
        /// </summary>
        int                                     m_nCurrentDisplayWingID = 0; 
        /// <summary>
        /// Option index last chosen through OnChange_DisplayOption; BuyVehicle receives it as the
        /// option to purchase.
        /// </summary>
        int                                     m_nCurrentDisplayOptionIndex = 0;

        /// <summary>
        /// Acquired models keyed by VehicleIDString. It is null while the tab is closed, recreated
        /// in OnOpen and emptied in Close.
        /// </summary>
        Dictionary<string, GameObject>          m_wingModels = null;
        /// <summary>
        /// One preview item per wing ID, filled once in Init and never cleared.
        /// </summary>
        Dictionary<int, GameObject>             m_wingItemObjs = null;
        bool                                    m_bInit = false;
        /// <summary>
        /// Maps display index to wing ID in ascending order. For example, IDs 7, 2, 5 give [2, 5,
        /// 7], so panel index 1 means wing 5.
        /// </summary>
        int[]                                   m_arrWingIDByDiaplsyIndex = null; 

        /// <summary>
        /// Runs only once, guarded by m_bInit, because it clones items and adds an event handler
        /// that would otherwise pile up on every open.
        /// </summary>
        void Init()
        {
            i_txtTitle.text = LocalizationManager.Instance.GetPhrase("UI", "WINGS_TITLE").Text;

            VehicleData[] arrWingSorted = VehicleDataManager.Instance.GetVehicleDataList();
            // The in-place sort by ID fixes the single order that both the panel items and
            // m_arrWingIDByDiaplsyIndex follow.
            System.Array.Sort(arrWingSorted, VehicleDisplayOrderSorter);
            
            m_arrWingIDByDiaplsyIndex = new int[arrWingSorted.Length];
            m_wingItemObjs = new Dictionary<int, GameObject>();
            for (int i = 0; i < arrWingSorted.Length; ++i)
            {
                m_arrWingIDByDiaplsyIndex[i] = arrWingSorted[i].ID;
            }
            
            // Init WingManager
            i_wingManager.RemoveAll();
            
            // Items are added in display order, so the manager's selected index is also an index
            // into m_arrWingIDByDiaplsyIndex; the handler added below relies on that.
            for (int i = 0; i < arrWingSorted.Length; ++i)
            {
                var wingData = VehicleDataManager.Instance.GetVehicleData(m_arrWingIDByDiaplsyIndex[i]);
                GameObject objWingItem = GameObject.Instantiate(i_objWingItem);
                m_wingItemObjs[m_arrWingIDByDiaplsyIndex[i]] = objWingItem;
                i_wingManager.AddItem(objWingItem);
            }

            // Init WingList
            i_wingList.Init();
            
            // AddEvent
            i_wingManager.OnChangeSelectedEventHandler += OnChange_DisplayVehicleFromVehicleList;
        }

        /// <summary>
        /// Toggle callback. A toggle without data is ignored; otherwise the preview switches to its
        /// wing and the toggle recolours from its own isOn state.
        /// </summary>
        public void OnChange_Wing(GameObject objChange)
        {
            WingToggleItem objToggle = objChange.GetComponent<WingToggleItem>();

            if (objToggle.Data == null)
            {
                return;
            }

            int nWingID = objToggle.Data.ID;
            
            OnChange_DisplayWing(nWingID);
            objToggle.SetStateItem();
        }

        /// <summary>
        /// An owned wing is equipped straight away. Otherwise a purchase is tried with the current
        /// option index, and the wing is equipped only on SUCCESS.
        /// </summary>
        public void OnClick_Select()
        {
            int nWingID = m_nCurrentDisplayWingID;

            VehicleState wingState = VehicleInventory.Instance.GetVehicleState(nWingID);
            VehicleData wingData = VehicleDataManager.Instance.GetVehicleData(nWingID);

            if (VehicleInventory.Instance.HasVehicle(nWingID) == true)
            {
                SelectCurrentWing(nWingID);

                return;
            }

            BUY_RESULT_TYPE result = ProductDataManager.Instance.BuyVehicle(nWingID, m_nCurrentDisplayOptionIndex);
            switch (result)
            {
            // Invalid argument and billing cancel or failure change nothing on screen.
            case BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT:
                break;
            case BUY_RESULT_TYPE.FAIL_BILLING_CANCELED:
                break;
            case BUY_RESULT_TYPE.FAIL_BILLING_PROCESS_FAIL:
                break;
            case BUY_RESULT_TYPE.SUCCESS:
                SelectCurrentWing(nWingID);
                break;

            // Opens the shortfall popup for coins with the price from the wing's GetOption().
            case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_COIN:
                PopupManager.Instance.i_objNotEnoughAsset.Open(
                    ITEM_PREDEFINED_ID.COIN, 
                    wingData.GetOption().Price,
                    null);
                break;

            case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_KEY:
                // Same popup for the PEANUT currency. Afterwards the text and name of every Text
                // under the popup are written to the Unity log.
                PopupManager.Instance.i_objNotEnoughAsset.Open(
                    ITEM_PREDEFINED_ID.PEANUT,
                    wingData.GetOption().Price,
                    null);
                
                foreach(var _object in PopupManager.Instance.i_objNotEnoughAsset.GetComponentsInChildren<Text>())
                {
                    Debug.Log(_object.text + "-----=========" + _object.name);
                }
                break;

            case BUY_RESULT_TYPE.FAIL_NEED_BASE_COSTUME:
                // The refusal message is a fixed English string, not a localized phrase.
                ConfirmPopup.Instance.Open("Sorry", "Unlock base costume first", null, ConfirmPopup.BUTTON_TYPE.OK, false, false);
                break;

            default:
                break;
            }
        }

        /// <summary>
        /// Swaps the visible preview item, points the manager at the new model, fills in name,
        /// price, payment icon and instructions from the wing's GetOption(), then refreshes the
        /// buttons.
        /// </summary>
        private void OnChange_DisplayWing(int _selectedWingID)
        {
            // The old item is hidden before m_nCurrentDisplayWingID is overwritten; in the other
            // order the new item would be hidden instead.
            m_wingItemObjs[m_nCurrentDisplayWingID].SetActive(false);

            m_nCurrentDisplayWingID = _selectedWingID;

            m_wingItemObjs[_selectedWingID].SetActive(true);
            i_wingManager.SetDisplayModelTransform(m_wingItemObjs[m_nCurrentDisplayWingID].transform.GetChild(0));
            
            VehicleData data = VehicleDataManager.Instance.GetVehicleData(m_nCurrentDisplayWingID);

            // Set
            i_txtWingName.text = data.DisplayString;
            i_txtWingPrice.text = data.GetOption().Price.ToString();
            // The payment type enum is cast to int and used as the icon key.
            i_imgWingPaymentIcon.sprite = ResourceManager.Instance.GetIcon((int)data.GetOption().PaymentType);
            
            // Instructions
            i_txtWingInfo.text = LocalizationManager.Instance.GetPhrase("UI", "SHOP_SUBTITLE_WING").Text;

            SetStateButton();
        }
        
        /// <summary>
        /// Shows either Select or Buy for the previewed wing.
        /// </summary>
        void SetStateButton()
        {
            int nWingID = m_nCurrentDisplayWingID;

            if (VehicleInventory.Instance.HasVehicle(nWingID) == true)
            {
                // Example: the player owns wings 2 and 5 with 5 equipped. Previewing 5 gives a
                // disabled "selected" button; previewing 2 gives an enabled "select" button.
                bool bInteractable = !(nWingID == MyInfo.Instance.CurrentVehicleID);

                if(bInteractable)
                {
                    i_txtSelect.text = LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_SELECT").Text;
                }
                else
                {
                    i_txtSelect.text = LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_SELECTED").Text;
                }

                i_btnSelect.interactable = bInteractable;
                i_btnSelect.gameObject.SetActive(true);
                i_btnBuy.gameObject.SetActive(false);
            }
            else
            {
                i_btnSelect.gameObject.SetActive(false);
                i_btnBuy.gameObject.SetActive(true);
            }
        }

        private void SelectCurrentWing(int _selectedWingID)
        {
            // ChangeVehicle runs first so that SetStateButton reads the new CurrentVehicleID and
            // disables the button.
            MyInfo.Instance.ChangeVehicle(_selectedWingID);

            SetStateButton();
        }

        /// <summary>
        /// Ascending by ID, so the display order is independent of how the records were loaded.
        /// </summary>
        private int VehicleDisplayOrderSorter(VehicleData _data1, VehicleData _data2)
        {
            return _data1.ID.CompareTo(_data2.ID);
        }

        private void OnChange_DisplayVehicleFromVehicleList(int _selectedIndex)
        {
            // Turns the panel's selected index into a wing ID through the map built in Init.
            OnChange_DisplayWing(m_arrWingIDByDiaplsyIndex[_selectedIndex]);
        }

        /// <summary>
        /// Button modes chosen by OnChange_DisplayOption. BUY and BUY_FACEBOOK differ only in their
        /// label, and TURNOFF and TURNON use literal text.
        /// </summary>
        enum SELECTBUTTON_STATE
        {
            SELECT,
            SELECTED,
            TURNOFF,
            TURNON,

            BUY,
            BUY_FACEBOOK,
            UNLOCK_FIRST,
        }

        /// <summary>
        /// Picks a button mode from ownership and the option index, then sets the label,
        /// clickability, icon and text layout to match.
        /// </summary>
        public void OnChange_DisplayOption(int _selectedOptionIndex)
        {
            m_nCurrentDisplayOptionIndex = _selectedOptionIndex;

            string strButtonText = string.Empty;
            RectTransform rt = i_txtWingPrice.GetComponent<RectTransform>();

            bool bButtonInteractable = true;

            int idWing = m_nCurrentDisplayWingID;
            var wingState = VehicleInventory.Instance.GetVehicleState(idWing);
            VehicleOptionData optionData = VehicleDataManager.Instance.GetVehicleData(idWing).GetOption();

            // Owned: option 0 gives SELECT or SELECTED. Other options give TURNOFF or TURNON if
            // the option is held and activated or not, or BUY or BUY_FACEBOOK if it isn't held.
            if (VehicleInventory.Instance.HasVehicle(idWing) == true)
            {
                if (m_nCurrentDisplayOptionIndex == 0)
                {
                    if (MyInfo.Instance.CurrentVehicleID == idWing)
                        m_selectBtnState = SELECTBUTTON_STATE.SELECTED;
                    else
                        m_selectBtnState = SELECTBUTTON_STATE.SELECT;
                }
                else
                {
                    if (wingState.HasOption(m_nCurrentDisplayOptionIndex))
                    {
                        if (wingState.IsOptionActivated(m_nCurrentDisplayOptionIndex))
                        {
                            m_selectBtnState = SELECTBUTTON_STATE.TURNOFF;
                        }
                        else
                        {
                            m_selectBtnState = SELECTBUTTON_STATE.TURNON;
                        }
                    }
                    else
                    {
                        if (optionData.PaymentType == ITEM_PREDEFINED_ID.T_LOGIN_FACEBOOK)
                        {
                            m_selectBtnState = SELECTBUTTON_STATE.BUY_FACEBOOK;
                        }
                        else
                        {
                            m_selectBtnState = SELECTBUTTON_STATE.BUY;
                        }
                    }
                }
            }
            else
            {
                // An unowned wing can only be bought through option 0; any other index gives
                // UNLOCK_FIRST.
                if (m_nCurrentDisplayOptionIndex == 0)
                {
                    if (optionData.PaymentType == ITEM_PREDEFINED_ID.T_LOGIN_FACEBOOK)
                    {
                        m_selectBtnState = SELECTBUTTON_STATE.BUY_FACEBOOK;
                    }
                    else
                    {
                        m_selectBtnState = SELECTBUTTON_STATE.BUY;
                    }
                }
                else
                {
                    m_selectBtnState = SELECTBUTTON_STATE.UNLOCK_FIRST;
                }
            }

            // Only SELECTED and UNLOCK_FIRST make the button unclickable. For example, unowned
            // wing with index 2 gives "UnlockFirst" on a disabled button.
            switch (m_selectBtnState)
            {
                case SELECTBUTTON_STATE.SELECT:
                    strButtonText = LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_SELECT").Text;
                    break;

                case SELECTBUTTON_STATE.SELECTED:
                    strButtonText = LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_SELECTED").Text;
                    bButtonInteractable = false;
                    break;

                case SELECTBUTTON_STATE.TURNOFF:
                    strButtonText = "TurnOff";
                    break;

                case SELECTBUTTON_STATE.TURNON:
                    strButtonText = "TurnOn";
                    break;

                case SELECTBUTTON_STATE.BUY:
                    strButtonText = string.Format(LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_PRICE_FORMAT").Text, optionData.Price);
                    break;

                case SELECTBUTTON_STATE.BUY_FACEBOOK:
                    strButtonText = LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_LOGIN").Text;
                    break;

                case SELECTBUTTON_STATE.UNLOCK_FIRST:
                    strButtonText = "UnlockFirst";
                    bButtonInteractable = false;
                    break;
            }

            // Without the icon, the price text's left offset is 40. When the payment icon shows it
            // moves to 100 to make room. The y offset is kept from rt.
            switch (m_selectBtnState)
            {
                case SELECTBUTTON_STATE.SELECT:
                case SELECTBUTTON_STATE.SELECTED:
                case SELECTBUTTON_STATE.TURNOFF:
                case SELECTBUTTON_STATE.TURNON:
                case SELECTBUTTON_STATE.UNLOCK_FIRST:
                    {
                        i_imgWingPaymentIcon.gameObject.SetActive(false);
                        i_txtWingPrice.GetComponent<RectTransform>().offsetMin = new Vector2(40f, rt.offsetMin.y);
                    }
                    break;

                case SELECTBUTTON_STATE.BUY:
                case SELECTBUTTON_STATE.BUY_FACEBOOK:
                    {
                        // BUY_FACEBOOK keeps the login phrase from the first switch; only BUY shows
                        // the price.
                        if (m_selectBtnState == SELECTBUTTON_STATE.BUY)
                            strButtonText = string.Format(LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_PRICE_FORMAT").Text, optionData.Price);

                        i_imgWingPaymentIcon.gameObject.SetActive(true);
                        i_imgWingPaymentIcon.sprite = ResourceManager.Instance.GetIcon((int)optionData.PaymentType);

                        i_txtWingPrice.GetComponent<RectTransform>().offsetMin = new Vector2(100f, rt.offsetMin.y);
                    }
                    break;

                default:
                    break;
            }

            // The label is written into the price text, not i_txtSelect.
            i_txtWingPrice.text = strButtonText;
            i_btnSelect.interactable = bButtonInteractable;

            GameObject model;
            if (m_wingModels.TryGetValue(VehicleDataManager.VehicleIDString(idWing), out model))
            {
                GameObject goBase = m_wingItemObjs[idWing];

                if (goBase != null)
                {
                    goBase.GetComponent<CenterSelectItem>();
                }
            }
        }

        // override
        public override void Close()
        {
            // Moves the list's toggle back to the equipped vehicle, discarding any wing that was
            // only previewed.
            i_wingList.SelectWingForce(MyInfo.Instance.CurrentVehicleID);

            StopAllCoroutines();
            // Removing the handlers added in OnOpen stops them stacking up over repeated open and
            // close cycles.
            ResourceManager.Instance.OnVehicleModelAcquired -= OnWingModelAcquired;
            ResourceManager.Instance.OnVehicleModelReleased -= OnWingModelReleased;
            ReleaseVehicleModels();

            base.Close();
        }

        /// <summary>
        /// Returns every acquired model through ReleaseCharacterModel and drops the dictionary. It
        /// does nothing when the dictionary is already null, so Close followed by OnOpen doesn't
        /// release twice.
        /// </summary>
        void ReleaseVehicleModels()
        {
            if (m_wingModels != null)
            {
                foreach (var model in m_wingModels.Values)
                {
                    ResourceManager.Instance.ReleaseCharacterModel(this, model);
                }
                m_wingModels = null;
            }
        }

        void OnWingModelAcquired(object _requester, GameObject _model)
        {
        }

        void OnWingModelReleased(object _requester, GameObject _model)
        {
            // Reacquires the current wing's model only when a CurtainCall releases one, never for
            // this tab's own releases.
            if (_requester != this && _requester is CurtainCall)
                InitWing(m_nCurrentDisplayWingID);
        }

        /// <summary>
        /// nWingID keys m_wingItemObjs and is passed to AcquireUIVehicleModel.
        /// </summary>
        void InitWing(int nWingID)
        {
            // nWingID must be a key added by Init; a null entry skips model setup.
            GameObject goBase = m_wingItemObjs[nWingID];

            if (goBase != null)
            {
                GameObject model = ResourceManager.Instance.AcquireUIVehicleModel(this, nWingID, 0);

                if (model != null)
                {
                    // Zeroed local rotation and position survive SetParent with worldPositionStays
                    // false, so the model sits centred and unrotated in its slot.
                    model.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    model.transform.localPosition = Vector3.zero;

                    if(0 == nWingID)
                    {
                       model.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
                    }
                    else
                    {
                        model.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
                    }

                    // Recorded so that ReleaseVehicleModels can return it; a later call for the
                    // same ID overwrites the entry.
                    m_wingModels[VehicleDataManager.VehicleIDString(nWingID)] = model;

                    CenterSelectItem item = goBase.GetComponent<CenterSelectItem>();
                    // The model is parented under the first child of the item's
                    // i_rtfmRotController.
                    model.transform.SetParent(item.i_rtfmRotController.GetChild(0).transform, false);
                    model.SetActive(true);
                }
                else
                {
                    TLog.Log("WingModel is null");
                }
            }
        }

        protected override void OnOpen()
        {
            TLog.Log("Open TabSelectWing");

            // The first open builds the items and list; later opens reuse them.
            if (!m_bInit)
            { 
                Init();
                m_bInit = true;
            }

            ResourceManager.Instance.OnVehicleModelAcquired += OnWingModelAcquired;
            ResourceManager.Instance.OnVehicleModelReleased += OnWingModelReleased;

            // Drops any models still held before a fresh dictionary replaces them.
            ReleaseVehicleModels();

            m_wingModels = new Dictionary<string, GameObject>();

            // apply for prefab and set scale and position
            foreach (var wing in VehicleDataManager.Instance.GetVehicleDataList())
            {
                // Skips wings whose preview item entry is null.
                if (m_wingItemObjs[wing.ID] == null)
                    continue;

                // A wing whose model can't be acquired is skipped; otherwise InitWing places its
                // model.
                GameObject model = ResourceManager.Instance.AcquireUIVehicleModel(this, wing.ID, 0);

                if(model == null)
                {
                    continue;
                }

                InitWing(wing.ID);
            }
        }
    } // class
} // namespace
