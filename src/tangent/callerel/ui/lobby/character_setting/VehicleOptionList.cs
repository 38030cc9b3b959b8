/*
 * Shows the selected vehicle's special-power icon and name, and forwards option button clicks to
 * the TabSelectVehicle given in Initialize. OnVehicleSelected must come before OnOptionSelected;
 * with no vehicle data stored, the icon hides and the name is blanked.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.callerel.ui.popup;
using tangent.callerel.resource;

namespace tangent.callerel.ui.lobby.character_setting
{
    public class VehicleOptionList : MonoBehaviour
    {
        public Text                         i_objVehicleCurrentOptionName = null;
        public Image                        i_objVehicleCurrentOptionIcon = null;
        
        TabSelectVehicle                    m_objTabSelectVehicle = null;
        VehicleData                         m_currentVehicleData = null;

        public void Initialize(TabSelectVehicle _objTabSelectVehicle)
        {
            m_objTabSelectVehicle = _objTabSelectVehicle;
        }

        public void OnVehicleSelected(int _vehicleID)
        {
            var vehicleState = VehicleInventory.Instance.GetVehicleState(_vehicleID);
            m_currentVehicleData = VehicleDataManager.Instance.GetVehicleData(_vehicleID);
        }

        /// <summary>
        /// The display depends only on GetOption() of the stored vehicle, not on _index.
        /// </summary>
        public void OnOptionSelected(int _index)
        {
            if (m_currentVehicleData != null)
            {
                if (m_currentVehicleData.GetOption().SkillType != VehicleSkillType.None)
                {
                    i_objVehicleCurrentOptionIcon.gameObject.SetActive(true);

                    VehicleSkillType skillType = m_currentVehicleData.GetOption().SkillType;

                    i_objVehicleCurrentOptionIcon.sprite = ResourceManager.Instance.GetVehicleSkillIconMini(skillType);
                    // Produces two lines, for example "Special Power" and then the enum name of
                    // the skill type.
                    i_objVehicleCurrentOptionName.text = "Special Power\n" + skillType.ToString();
                }
                else
                {
                    // A vehicle with SkillType None shows no icon and an empty name, the same as
                    // having no vehicle.
                    i_objVehicleCurrentOptionIcon.gameObject.SetActive(false);
                    i_objVehicleCurrentOptionName.text = string.Empty;
                }
            }
            else
            {
                i_objVehicleCurrentOptionIcon.gameObject.SetActive(false);
                i_objVehicleCurrentOptionName.text = string.Empty;
            }
        }

        public void OnBtnOptionClick(int _index)
        {
            // Clicks before Initialize are dropped.
            if (m_objTabSelectVehicle != null)
            {
                m_objTabSelectVehicle.OnChange_DisplayOption(_index);
            }
        }
    }   // class
}   // namespace
