/*
 * Drives the lobby's vehicle selection tab: a horizontal list with one item per vehicle, a 3D
 * model inside each item, and one action button whose meaning depends on ownership and the chosen
 * option. On first open, Init builds the list in ID order and maps each display index to a vehicle
 * ID. Every open then acquires the models, parents them into the items and selects the vehicle in
 * use. Picking an item or option runs OnChange_DisplayVehicle and OnChange_DisplayOption, which
 * recompute the button state, label, price icon and the model that spins. OnClick_Select acts on
 * that stored state and refreshes; Close stops the spin coroutine and releases the models OnOpen
 * acquired.
 */
using tangent.callerel.data;
using UnityEngine;
using System.Collections;

using tangent.callerel;

using System.Collections.Generic;

using tangent.gamelib.localization;

using UnityEngine.UI;

using tangent.callerel.item;
using tangent.callerel.resource;
using System;

namespace tangent.callerel.ui.lobby.character_setting
{
    public class TabSelectVehicle : TabWindow
    {
        public HScrollPanelManager_CenterSelect i_objVehicleList;
        public GameObject i_objVehicleItem;

        public Text i_txtVehicleName;

        public Image i_imgVehiclePaymentIcon;

        public Text i_txtVehiclePrice;
        public Button i_btnSelect;

        public VehicleOptionList i_objOptionList;

        /// <summary>
        /// The action the select button performs. Only OnChange_DisplayOption sets it and
        /// OnClick_Select reads it, so a click acts on the state last displayed.
        /// </summary>
        private enum SELECTBUTTON_STATE
        {
            SELECT,
            SELECTED,
            TURNOFF,
            TURNON,
            BUY,
            BUY_FACEBOOK,
            UNLOCK_FIRST,
        }

        private SELECTBUTTON_STATE m_selectBtnState;

        /// <summary>
        /// Holds a list index into m_arrVehicleIDByDiaplsyIndex, not a vehicle ID. Option index 0
        /// is treated as the vehicle itself, and higher indices as its options.
        /// </summary>
        private int m_nCurrentDisplayVehicleIndex;
        private int m_nCurrentDisplayOptionIndex;

        private int m_oldCostumeID = -1;

        /// <summary>
        /// Models acquired in OnOpen, keyed by VehicleIDString. The field is null while the tab is
        /// closed, and every entry is handed back through ReleaseVehicleModels.
        /// </summary>
        private Dictionary<string, GameObject> m_vehicleModels;
        /// <summary>
        /// One list item per vehicle ID, created once in Init and reused on every later open.
        /// </summary>
        private Dictionary<int, GameObject> m_vehicleItemObjs;

        private bool m_bInit;

        /// <summary>
        /// Maps display order to vehicle ID: position i holds the ID of the i-th list item, so list
        /// indices from the scroll panel translate through this array.
        /// </summary>
        private int[] m_arrVehicleIDByDiaplsyIndex;

        private void Init()
        {
            VehicleData[] vehicleDataList = VehicleDataManager.Instance.GetVehicleDataList();

            // Sorting by ID fixes the display order. The ID array and the list items below are
            // both built from this sorted array, so a list index and an array index always name
            // the same vehicle.
            System.Array.Sort(vehicleDataList, VehicleDisplayOrderSorter);

            m_arrVehicleIDByDiaplsyIndex = new int[vehicleDataList.Length];

            m_vehicleItemObjs = new Dictionary<int, GameObject>();

            for (int index = 0; index < vehicleDataList.Length; ++index)
            {
                m_arrVehicleIDByDiaplsyIndex[index] = vehicleDataList[index].ID;
            }

            // Clears any items already in the panel before adding one item per vehicle in display
            // order.
            i_objVehicleList.RemoveAll();

            for (int index = 0; index < vehicleDataList.Length; ++index)
            {
                VehicleData data = VehicleDataManager.Instance.GetVehicleData(m_arrVehicleIDByDiaplsyIndex[index]);

                GameObject vehicleItemObj = GameObject.Instantiate(i_objVehicleItem);

                m_vehicleItemObjs[m_arrVehicleIDByDiaplsyIndex[index]] = vehicleItemObj;

                i_objVehicleList.AddItem(vehicleItemObj);
            }

            // Subscribed here because Init runs only once; subscribing in OnOpen would add the
            // handler again on each open.
            i_objVehicleList.OnChangeSelectedEventHandler += this.OnChange_DisplayVehicleFromVehicleList;

            i_objOptionList.Initialize(this);
        }

        /// <summary>
        /// Carries out the button state from the last OnChange_DisplayOption. SELECTED,
        /// BUY_FACEBOOK and UNLOCK_FIRST have no case here, so a click in those states does
        /// nothing.
        /// </summary>
        public void OnClick_Select()
        {
            int selectedVehicleID = m_arrVehicleIDByDiaplsyIndex[m_nCurrentDisplayVehicleIndex];

            VehicleState vehicleState = VehicleInventory.Instance.GetVehicleState(selectedVehicleID);

            VehicleData data = VehicleDataManager.Instance.GetVehicleData(selectedVehicleID);

            switch (m_selectBtnState)
            {
                case SELECTBUTTON_STATE.SELECT:
                    {
                        // Ownership is checked again before switching. The refresh afterwards uses
                        // option 0, which now yields SELECTED because the current vehicle ID
                        // matches.
                        if (VehicleInventory.Instance.HasVehicle(selectedVehicleID))
                        {
                            MyInfo.Instance.ChangeVehicle(selectedVehicleID);

                            OnChange_DisplayVehicle(m_nCurrentDisplayVehicleIndex);
                        }
                    }
                    break;

                case SELECTBUTTON_STATE.TURNOFF:
                    {
                        // Toggles the shown option, then redraws with the same option index so the
                        // button flips between TURNOFF and TURNON.
                        VehicleInventory.Instance.SetVehicleOptionActive(selectedVehicleID, m_nCurrentDisplayOptionIndex, false);

                        OnChange_DisplayVehicle(m_nCurrentDisplayVehicleIndex, m_nCurrentDisplayOptionIndex);
                    }
                    break;

                case SELECTBUTTON_STATE.TURNON:
                    {
                        VehicleInventory.Instance.SetVehicleOptionActive(selectedVehicleID, m_nCurrentDisplayOptionIndex, true);

                        OnChange_DisplayVehicle(m_nCurrentDisplayVehicleIndex, m_nCurrentDisplayOptionIndex);
                    }
                    break;
                case SELECTBUTTON_STATE.BUY:
                    {
                        VehicleOptionData op = VehicleDataManager.Instance.GetVehicleData(selectedVehicleID).GetOption();

                        // On success the bought vehicle also becomes the current one. On any other
                        // result nothing changes and the button stays in BUY.
                        BUY_RESULT_TYPE ret = ProductDataManager.Instance.BuyVehicle(selectedVehicleID, m_nCurrentDisplayOptionIndex);

                        if (ret == BUY_RESULT_TYPE.SUCCESS)
                        {
                            MyInfo.Instance.ChangeVehicle(selectedVehicleID);

                            OnChange_DisplayVehicle(m_nCurrentDisplayVehicleIndex, m_nCurrentDisplayOptionIndex);
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Ascending by ID. For example, IDs 7, 2 and 5 display as 2, 5, 7.
        /// </summary>
        private int VehicleDisplayOrderSorter(VehicleData _data1, VehicleData _data2)
        {
            return _data1.ID.CompareTo(_data2.ID);
        }

        private void OnChange_DisplayVehicleFromVehicleList(int _selectedIndex)
        {
            OnChange_DisplayVehicle(_selectedIndex);
        }

        /// <summary>
        /// Spins the model in the focused item and turns previously focused models back to a rest
        /// angle; PlayVehicleAnimation steps it once per frame.
        /// </summary>
        private VehicleAnimator m_vehicleAnimator = new VehicleAnimator();

        /// <summary>
        /// Maps each target transform to a Y rotation speed in degrees per second. The main target
        /// spins without end, while every other target turns until its world yaw is within
        /// ANGLE_EPSILON of ANGLE_STOPPED and is then dropped.
        /// </summary>
        class VehicleAnimator
        {
            const float ANGLE_STOPPED = 225.0f;
            const float ANGLE_EPSILON = 2.0f;
            Transform m_trfMainTarget;

            const float ANGLE_MAIN_TARGET_ROTATION_PER_TICK = 100f;
            const float ANGLE_SUB_TARGET_ROTATION_PER_TICK = 100f;
            Dictionary<Transform, float> m_trfAllTargetList = new Dictionary<Transform, float>();
            HashSet<Transform> m_trfCompletedSubTargetList = new HashSet<Transform>();

            bool m_isPlaying = true;

            public void Update()
            {
                // Nothing moves while paused, so Close can freeze the models before it releases
                // them.
                if (m_trfAllTargetList.Keys.Count > 0 && m_isPlaying)
                {
                    foreach (var trfItem in m_trfAllTargetList.Keys)
                    {
                        // Speed is scaled by frame time, so a speed of 100 turns a model 100
                        // degrees per second; a negative speed turns it the other way.
                        trfItem.Rotate(0, Time.deltaTime * m_trfAllTargetList[trfItem], 0);
                        if (trfItem != m_trfMainTarget)
                        {
                            if (Math.Abs(trfItem.rotation.eulerAngles.y - ANGLE_STOPPED) < ANGLE_EPSILON)
                            {
                                m_trfCompletedSubTargetList.Add(trfItem);
                            }
                        }
                    }
                    // Removal happens in this second pass because removing keys while enumerating
                    // the dictionary would throw.
                    if (m_trfCompletedSubTargetList.Count > 0)
                    {
                        foreach (var trfItem in m_trfCompletedSubTargetList)
                        {
                            m_trfAllTargetList.Remove(trfItem);
                        }
                        m_trfCompletedSubTargetList.Clear();
                    }
                }
            }

            public void Pause()
            {
                m_isPlaying = false;
            }

            public void Play()
            {
                m_isPlaying = true;
            }

            public void ClearAllTarget()
            {
                m_trfMainTarget = null;
                m_trfAllTargetList.Clear();
                m_trfCompletedSubTargetList.Clear();
            }


            /// <summary>
            /// Makes _trfTarget the spinning model and sends the old main target back to rest by
            /// the shorter way. The 45-degree split is opposite the 225 rest angle. At yaw 100 the
            /// model turns forward 125 degrees, at yaw 300 it turns back 75 degrees, and at yaw 10
            /// it turns back 145 degrees instead of forward 215.
            /// </summary>
            public void SetupMainTarget(Transform _trfTarget)
            {
                if (m_trfMainTarget != null)
                {
                    if (m_trfMainTarget.rotation.eulerAngles.y < ANGLE_STOPPED &&
                        m_trfMainTarget.rotation.eulerAngles.y > 45.0f)
                    {
                        m_trfAllTargetList[m_trfMainTarget] = ANGLE_MAIN_TARGET_ROTATION_PER_TICK;
                    }
                    else
                    {
                        m_trfAllTargetList[m_trfMainTarget] = -ANGLE_MAIN_TARGET_ROTATION_PER_TICK;
                    }
                }
                m_trfMainTarget = _trfTarget;

                // If the new target is still returning to rest, or is the old main target, its
                // entry is overwritten with the forward spin speed so it spins again instead of
                // finishing the return.
                if (m_trfAllTargetList.ContainsKey(m_trfMainTarget))
                {
                    m_trfAllTargetList[m_trfMainTarget] = ANGLE_MAIN_TARGET_ROTATION_PER_TICK;
                }
                else
                {
                    m_trfAllTargetList[_trfTarget] = ANGLE_MAIN_TARGET_ROTATION_PER_TICK;
                }
            }
        }

        /// <summary>
        /// Records the list index, shows the name and tells the option list about the new vehicle
        /// before refreshing the option, so OnChange_DisplayOption reads the new index. The option
        /// defaults to 0, the vehicle itself.
        /// </summary>
        private void OnChange_DisplayVehicle(int _selectedIndex, int _selectedOptionIndex = 0)
        {
            m_nCurrentDisplayVehicleIndex = _selectedIndex;

            int selectedVehicleID = m_arrVehicleIDByDiaplsyIndex[m_nCurrentDisplayVehicleIndex];

            VehicleData data = VehicleDataManager.Instance.GetVehicleData(selectedVehicleID);

            i_txtVehicleName.text = data.DisplayString;

            i_objOptionList.OnVehicleSelected(selectedVehicleID);

            OnChange_DisplayOption(_selectedOptionIndex);
        }

        /// <summary>
        /// Public so the option list can call it when an option is picked. Derives the button state
        /// from ownership and option index, then sets the label, icon, text offset, interactability
        /// and which model spins.
        /// </summary>
        public void OnChange_DisplayOption(int _selectedOptionIndex)
        {
            m_nCurrentDisplayOptionIndex = _selectedOptionIndex;

            string priceText = string.Empty;

            RectTransform txtPriceRect = i_txtVehiclePrice.GetComponent<RectTransform>();
            bool bButtonInteractable = true;

            int selectedVehicleID = m_arrVehicleIDByDiaplsyIndex[m_nCurrentDisplayVehicleIndex];

            VehicleState vehicleState = VehicleInventory.Instance.GetVehicleState(selectedVehicleID);

            VehicleData data = VehicleDataManager.Instance.GetVehicleData(selectedVehicleID);

            VehicleOptionData optionData = data.GetOption();

            // For an owned vehicle, option 0 selects it (SELECTED if already in use), an owned
            // option toggles, and an unowned option is bought. For a vehicle not owned, only
            // option 0 can be bought and other options show UNLOCK_FIRST. A GetOption payment type
            // of T_LOGIN_FACEBOOK gives BUY_FACEBOOK instead of BUY.
            if (VehicleInventory.Instance.HasVehicle(selectedVehicleID))
            {
                if (m_nCurrentDisplayOptionIndex == 0)
                {
                    if (MyInfo.Instance.CurrentVehicleID == selectedVehicleID)
                    {
                        m_selectBtnState = SELECTBUTTON_STATE.SELECTED;
                    }
                    else
                    {
                        m_selectBtnState = SELECTBUTTON_STATE.SELECT;
                    }
                }
                else
                {
                    if (vehicleState.HasOption(m_nCurrentDisplayOptionIndex))
                    {
                        if (vehicleState.IsOptionActivated(m_nCurrentDisplayOptionIndex))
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

            switch (m_selectBtnState)
            {
                case SELECTBUTTON_STATE.SELECT:
                    priceText = LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_SELECT").Text;
                    break;
                case SELECTBUTTON_STATE.SELECTED:
                    priceText = LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_SELECTED").Text;
                    // The vehicle is already in use, so the button is disabled.
                    bButtonInteractable = false;
                    break;

                case SELECTBUTTON_STATE.TURNOFF:
                    priceText = "TurnOff";
                    break;

                case SELECTBUTTON_STATE.TURNON:
                    priceText = "TurnOn";
                    break;

                case SELECTBUTTON_STATE.BUY:
                    priceText = string.Format(LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_PRICE_FORMAT").Text, optionData.Price);
                    break;

                case SELECTBUTTON_STATE.BUY_FACEBOOK:
                    priceText = LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_LOGIN").Text;
                    break;
                case SELECTBUTTON_STATE.UNLOCK_FIRST:
                    priceText = "UnlockFirst";
                    // Options stay locked until the vehicle is owned, so the button is disabled.
                    bButtonInteractable = false;
                    break;
            }

            // Without the payment icon the price text starts 40 units from the left edge, and with
            // the icon 100 units to make room for it; the y offset stays as it was.
            switch (m_selectBtnState)
            {
                case SELECTBUTTON_STATE.SELECT:
                case SELECTBUTTON_STATE.SELECTED:
                case SELECTBUTTON_STATE.TURNOFF:
                case SELECTBUTTON_STATE.TURNON:
                case SELECTBUTTON_STATE.UNLOCK_FIRST:

                    i_imgVehiclePaymentIcon.gameObject.SetActive(false);
                    i_txtVehiclePrice.GetComponent<RectTransform>().offsetMin = new Vector2(40f, txtPriceRect.offsetMin.y);
                    break;

                case SELECTBUTTON_STATE.BUY:
                case SELECTBUTTON_STATE.BUY_FACEBOOK:
                    // BUY_FACEBOOK keeps the login phrase set in the switch above; only BUY shows
                    // the price.
                    if (m_selectBtnState == SELECTBUTTON_STATE.BUY)
                        priceText = string.Format(LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_PRICE_FORMAT").Text, optionData.Price);
                    i_imgVehiclePaymentIcon.gameObject.SetActive(true);
                    i_imgVehiclePaymentIcon.sprite = resource.ResourceManager.Instance.GetIcon((int)optionData.PaymentType);
                    i_txtVehiclePrice.GetComponent<RectTransform>().offsetMin = new Vector2(100f, txtPriceRect.offsetMin.y);
                    break;
            }

            i_txtVehiclePrice.text = priceText;

            i_btnSelect.interactable = bButtonInteractable;

            GameObject model;
            // Only vehicles whose model was acquired in OnOpen get spun. The animator targets the
            // same child transform the model was parented to.
            if (m_vehicleModels.TryGetValue(VehicleDataManager.VehicleIDString(selectedVehicleID), out model))
            {
                var objItem = m_vehicleItemObjs[selectedVehicleID];
                if (objItem != null)
                {
                    var ctrl = objItem.GetComponent<CenterSelectItem>();
                    m_vehicleAnimator.SetupMainTarget(ctrl.i_rtfmRotController.GetChild(0).transform);
                }
            }

            // Called last so the option list highlights the index just stored.
            i_objOptionList.OnOptionSelected(m_nCurrentDisplayOptionIndex);
        }

        /// <summary>
        /// Stops the PlayVehicleAnimation loop and clears the targets before release, so the
        /// animator keeps no transform of a released model.
        /// </summary>
        public override void Close()
        {
            StopAllCoroutines();
            m_vehicleAnimator.ClearAllTarget();
            m_vehicleAnimator.Pause();
            ReleaseVehicleModels();
            base.Close();
        }

        /// <summary>
        /// Setting the dictionary to null makes a second call do nothing, which lets both Close and
        /// OnOpen call this.
        /// </summary>
        private void ReleaseVehicleModels()
        {
            if (m_vehicleModels != null)
            {
                foreach (var kv in m_vehicleModels)
                {
                    ResourceManager.Instance.ReleaseCharacterModel(this, kv.Value);
                }
                m_vehicleModels = null;
            }
        }

        protected override void OnOpen()
        {
            Debug.Log("Open TabSelectVehicle");
            // Init runs only once; the list items and the ID mapping it builds persist across
            // opens.
            if (!m_bInit)
            {
                Init();//한번만 초기화
                m_bInit = true;
            }

            // Releases any models still held, then starts a fresh set for this open.
            ReleaseVehicleModels();
            m_vehicleModels = new Dictionary<string, GameObject>();

            var vhlDataList = VehicleDataManager.Instance.GetVehicleDataList();
            foreach (var vhlData in vhlDataList)
            {
                var objItem = m_vehicleItemObjs[vhlData.ID];
                if (objItem != null)
                {
                    GameObject model = ResourceManager.Instance.AcquireUIVehicleModel(this, vhlData.ID, 0);
                    if (model != null)
                    {
                        Quaternion quaternion = default(Quaternion);
                        // Each model gets a local rotation of 270 degrees about X. SetParent with
                        // false keeps that local rotation under the item's rotation child.
                        quaternion.eulerAngles = new Vector3(270, 0.0f, 0.0f);
                        model.transform.localRotation = quaternion;
                        m_vehicleModels[VehicleDataManager.VehicleIDString(vhlData.ID)] = model;
                        var ctrl = objItem.GetComponent<CenterSelectItem>();
                        model.transform.SetParent(ctrl.i_rtfmRotController.GetChild(0).transform, false);
                        model.SetActive(true);
                    }
                }
            }
            // Resets the targets and resumes playback, since Close left the animator paused.
            m_vehicleAnimator.ClearAllTarget();
            m_vehicleAnimator.Play();

            // Selects the list index that holds the current vehicle's ID.
            i_objVehicleList.SelectItemForce(Array.IndexOf(m_arrVehicleIDByDiaplsyIndex, MyInfo.Instance.CurrentVehicleID));

            StartCoroutine(PlayVehicleAnimation());
        }

        /// <summary>
        /// Steps the animator once per frame. The loop never ends on its own and is stopped only by
        /// StopAllCoroutines in Close.
        /// </summary>
        IEnumerator PlayVehicleAnimation()
        {
            while (true)
            {
                m_vehicleAnimator.Update();

                yield return null;
            }
        }
    }

}
