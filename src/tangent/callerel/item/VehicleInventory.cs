/*
 * Keeps the vehicles the player owns as a map from vehicle id to VehicleState, which tracks the
 * options that are owned and the ones that are active. The whole map is saved as one JSON string
 * in the "VehicleList" player pref. The constructor makes sure vehicle 0 exists, builds the
 * default JSON from it, then restores saved vehicles and their option flags. AddVehicle,
 * AddVehicleOption and SetVehicleOptionActive each rewrite the full JSON, and obtaining a vehicle
 * raises the static Event_OnObtainWing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace tangent.callerel.item
{
    public class VehicleInventory
    {
        /// <summary>
        /// Set on first Instance access and nulled by DataClear, so the next access rebuilds the
        /// object and reloads it from the pref.
        /// </summary>
        private static VehicleInventory s_objSingleton = null;

        public static VehicleInventory Instance
        {
            get
            {
                if (s_objSingleton == null)
                {
                    s_objSingleton = new VehicleInventory();
                }

                return s_objSingleton;
            }
        }

        private data.PlayerPrefsString m_ppstrVehicleList;

        private Dictionary<int, VehicleState> m_vehicleList = new Dictionary<int, VehicleState>();

        /// <summary>
        /// These events are static, so handlers stay attached across instances until they are
        /// cleared.
        /// </summary>
        public static event ON_OBTAIN_WING Event_OnObtainWing;
        public static event ON_LOSE_WING Event_OnLoseWing;

        public VehicleInventory()
        {
            //always ride 1 is given.
            AddVehicle(0, false, false);
            // The map entry for vehicle 0 is then replaced by this freshly initialized state.
            VehicleState state = new VehicleState(0);
            state.Init();
            m_vehicleList[state.VehicleID] = state;

            // Vehicle 0 is in the map before Create, and AddVehicle ran with bAddNew false, so no
            // SetValue touched the still-null pref.
            string jsonStr = CreateVehicleListJsonString();
            m_ppstrVehicleList = data.PlayerPrefsString.Create("VehicleList", jsonStr);

            LoadFromPlayerPrefs();

        }

        /// <summary>
        /// An existing reference to this object keeps working but is no longer the one Instance
        /// returns.
        /// </summary>
        public void DataClear()
        {
            Event_OnObtainWing = null;
            s_objSingleton = null;
        }

        public bool HasVehicle(int _vehicleID)
        {
            return m_vehicleList.ContainsKey(_vehicleID);
        }

        /// <summary>
        /// Returns null for an unowned vehicle.
        /// </summary>
        public VehicleState GetVehicleState(int _vehicleID)
        {
            VehicleState retVal = null;
            m_vehicleList.TryGetValue(_vehicleID, out retVal);

            return retVal;
        }

        public int[] GetVehicleIDList()
        {
            int[] retval = new int[m_vehicleList.Keys.Count];
            m_vehicleList.Keys.CopyTo(retval, 0);

            return retval;
        }

        public VehicleState[] GetVehicleStateList()
        {
            // Sized from Keys.Count, which equals Values.Count; the order follows dictionary
            // enumeration.
            VehicleState[] retval = new VehicleState[m_vehicleList.Keys.Count];
            m_vehicleList.Values.CopyTo(retval, 0);
            
            return retval;
        }

        /// <summary>
        /// Creates and initializes a state only for a new id; an owned id returns its existing
        /// state unchanged. With bAddNew set, the JSON is saved and the event raised even for an
        /// owned id. The returned state lets LoadFromPlayerPrefs apply saved options directly.
        /// </summary>
        public VehicleState AddVehicle(int _vehicleID, bool bAddNew = true, bool bReadd = false)
        {
            VehicleState retVal = GetVehicleState(_vehicleID);
            if (retVal == null)
            {
                retVal = new VehicleState(_vehicleID);
                m_vehicleList[_vehicleID] = retVal;
                retVal.Init();
            }

            if (bAddNew)
            {
                m_ppstrVehicleList.SetValue(CreateVehicleListJsonString());
                if (Event_OnObtainWing != null)
                    Event_OnObtainWing(_vehicleID, bReadd);
            }

            return retVal;
        }

        /// <summary>
        /// For an unowned vehicle id nothing changes, but the JSON is still rewritten.
        /// </summary>
        public void AddVehicleOption(int _vehicleID, int _optionIndex)
        {
            var state = GetVehicleState(_vehicleID);
            
            if(state != null)
            {
                state.AddOption(_optionIndex);
            }

            m_ppstrVehicleList.SetValue(CreateVehicleListJsonString());

        }


        /// <summary>
        /// Like AddVehicleOption: the state is updated only for an owned vehicle, and the JSON is
        /// rewritten either way.
        /// </summary>
        public void SetVehicleOptionActive(int _vehicleID, int _optionIndex, bool _isActive)
        {
            var state = GetVehicleState(_vehicleID);
            if (state != null)
            {
                state.SetOptionActive(_optionIndex, _isActive);
            }


            m_ppstrVehicleList.SetValue(CreateVehicleListJsonString());


        }


        /// <summary>
        /// Restores each saved vehicle with its owned and active options (optPList, optAList).
        /// </summary>
        private void LoadFromPlayerPrefs()
        {
            VehicleItemListJsonObj jsonVehicleList = JsonMapper.ToObject<VehicleItemListJsonObj>(m_ppstrVehicleList.Value);
            foreach (var i in jsonVehicleList.VehicleList)
            {
                // Vehicle 0 already exists, so its saved entry overwrites the default state
                // through InitFromPlayerPref; other ids are created and initialized first.
                AddVehicle(i.ID, false, false).InitFromPlayerPref(i);
            }
        }

        /// <summary>
        /// nWingID carries the vehicle id given to AddVehicle.
        /// </summary>
        public delegate void ON_OBTAIN_WING(int nWingID, bool bReadd);
        public delegate void ON_LOSE_WING(int nWingID);
        /// <summary>
        /// Writes one object per vehicle with two fixed-length 0/1 arrays indexed by option. If
        /// MAX_OPTION_COUNT were 3 and only option 1 were owned and active, both optPList and
        /// optAList would be [0,1,0].
        /// </summary>
        private string CreateVehicleListJsonString()
        {
            System.Text.StringBuilder stringbuilder = new System.Text.StringBuilder();
            var textwriter = new JsonWriter(stringbuilder);
            textwriter.WriteObjectStart();
            textwriter.WritePropertyName("VehicleList");
            textwriter.WriteArrayStart();

            foreach (var i in m_vehicleList.Keys)
            {
                var state = GetVehicleState(i);
                if(state != null)
                {
                    textwriter.WriteObjectStart();
                    textwriter.WritePropertyName("ID");
                    textwriter.Write(state.VehicleID);
                    textwriter.WritePropertyName("optPList");
                    textwriter.WriteArrayStart();
                    for (int option = 0; option < VehicleState.MAX_OPTION_COUNT; ++option)
                    {
                        if(state.HasOption(option))
                        {
                            textwriter.Write(1);
                        }
                        else
                        {
                            textwriter.Write(0);
                        }
                    }
                    textwriter.WriteArrayEnd();

                    textwriter.WritePropertyName("optAList");
                    textwriter.WriteArrayStart();
                    for (int option = 0; option < VehicleState.MAX_OPTION_COUNT; ++option)
                    {
                        if (state.IsOptionActivated(option))
                        {
                            textwriter.Write(1);
                        }
                        else
                        {
                            textwriter.Write(0);
                        }
                    }
                    textwriter.WriteArrayEnd();

                    textwriter.WriteObjectEnd();
                }
            }

            textwriter.WriteArrayEnd();
            textwriter.WriteObjectEnd();

            return stringbuilder.ToString();
        }

        /// <summary>
        /// JsonMapper fills these by name, so ID, optPList and optAList must match the strings
        /// written by CreateVehicleListJsonString.
        /// </summary>
        public class VehicleItemJsonObj
        {
            public int ID
            {
                get;
                set;
            }
            public List<int> optPList
            {
                get;
                set;
            }
            public List<int> optAList
            {
                get;
                set;
            }

        }

        public class VehicleItemListJsonObj
        {
            public List<VehicleItemJsonObj> VehicleList
            {
                get;
                set;
            }
        }
    }
}
