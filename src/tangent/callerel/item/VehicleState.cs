/*
 * Tracks which of three option slots a vehicle owns and has switched on. From those slots it
 * derives the model prefabs and active skills using the vehicle's data. Each slot change calls
 * UpdateFromData. The derived getters load vehicle data lazily if none has been loaded yet. Init
 * or InitFromPlayerPref sets the starting slots.
 */
using System.Collections.Generic;
using UnityEngine;
using tangent.gamelib.util;
using tangent.callerel.data;

namespace tangent.callerel.item {
	public class VehicleState {
		public const int MAX_OPTION_COUNT = 3;

		private readonly int					m_vehicleID;
		private VehicleData						m_vehicleData;
		private string m_prefabUIModelFile;
		private string m_prefabGameModelFile;
		/// <summary>
		/// Parallel per-slot arrays. A slot counts as active only when it is both possessed and
		/// activated.
		/// </summary>
		private bool[] m_optionPossessionList = new bool[MAX_OPTION_COUNT];
		private bool[] m_optionActivationList = new bool[MAX_OPTION_COUNT];
		private HashSet<VehicleSkillType> m_activeSkillList = new HashSet<VehicleSkillType>();

		internal VehicleState(int _ID) {
			m_vehicleID = _ID;
		}

		public int VehicleID {
			get { return m_vehicleID; }
		}

		public VehicleData Data {
			get { CheckAndUpdateFromData(); return m_vehicleData; }
		}
		public HashSet<VehicleSkillType> ActiveSkillList { get { CheckAndUpdateFromData(); return m_activeSkillList; } }
		public string PrefabUIModelFile { get { CheckAndUpdateFromData(); return m_prefabUIModelFile; }}
		public string PrefabGameModelFile { get { CheckAndUpdateFromData(); return m_prefabGameModelFile; }}
		public bool[] OptionPossessionList { get { return m_optionPossessionList; } }
		public bool[] OptionActivationList { get { return m_optionActivationList; } }
		/// <summary>
		/// The default state owns and enables slot 0 and leaves the other slots off.
		/// </summary>
		internal void Init() {
			m_optionPossessionList[0] = true;
			m_optionActivationList[0] = true;
			for (int i = 1; i < MAX_OPTION_COUNT; ++i) {
				m_optionPossessionList[i] = false;
				m_optionActivationList[i] = false;
			}
			UpdateFromData();
		}

		internal void InitFromPlayerPref(VehicleInventory.VehicleItemJsonObj _jsonObj) {
			// A optPList longer than MAX_OPTION_COUNT throws. Any entry other than 1 clears that
			// slot. optAList must reach every owned position.
			for (int i = 0; i < _jsonObj.optPList.Count; ++i) {
				if (_jsonObj.optPList[i] == 1) {
					m_optionPossessionList[i] = true;
					m_optionActivationList[i] = _jsonObj.optAList[i] == 1;
				}
				else {
					m_optionPossessionList[i] = false;
					m_optionActivationList[i] = false;
				}
			}
			UpdateFromData();
		}

		internal void AddOption(int _index) {
			// An index outside 0 to MAX_OPTION_COUNT minus 1 is silently ignored.
			if ((_index < MAX_OPTION_COUNT) && (_index > -1)) {
				m_optionPossessionList[_index] = true;
				m_optionActivationList[_index] = true;
				UpdateFromData();
			}
		}

		internal void SetOptionActive(int _index, bool _isActive) {
			if ((_index < MAX_OPTION_COUNT) && (_index > -1)) {
				m_optionActivationList[_index] = _isActive;
				UpdateFromData();
			}
		}

		public bool HasOption(int _index) {
			return (_index < MAX_OPTION_COUNT) && (_index > -1) && m_optionPossessionList[_index];
		}

		public bool IsOptionActivated(int _index) {
			return (_index < MAX_OPTION_COUNT) && (_index > -1) && m_optionPossessionList[_index] && m_optionActivationList[_index];
		}

		/// <summary>
		/// Loads vehicle data only when none is cached; it does not recompute the derived values
		/// otherwise.
		/// </summary>
		private void CheckAndUpdateFromData() {
			if (m_vehicleData == null) {
				UpdateFromData();
			}
		}

		private void UpdateFromData() {
			if (m_vehicleData == null) {
				// The result is cached. If the manager returns null, the next call tries again.
				m_vehicleData = VehicleDataManager.Instance.GetVehicleData(m_vehicleID);
			}
			if (m_vehicleData == null) {
				// error
				return;
			}
			
			// Skills are rebuilt from scratch, but the prefab fields are not cleared, so with no
			// active slot they keep their earlier values.
			m_activeSkillList.Clear();
			// Each owned and activated slot overwrites the prefab fields, so the last slot
			// processed, the lowest active index, decides them; skills from all such slots
			// accumulate.
			for (int i = MAX_OPTION_COUNT - 1; i > -1; i--) {		// higher index option first
				if (m_optionPossessionList[i] && m_optionActivationList[i]) {
					VehicleOptionData optionData = m_vehicleData.GetOption();
					if (optionData != null) {
						m_prefabUIModelFile = optionData.PrefabUIModelFile;
						m_prefabGameModelFile = optionData.PrefabGameModelFile;
						m_activeSkillList.Add(optionData.SkillType);
					}
				}
			}
		}
	}
}
