/*
 * One wing entry: a toggle showing the wing's portrait, grey when normal and white when
 * highlighted or pressed. It starts on only for the equipped vehicle.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.callerel.data;
using tangent.callerel.resource;

namespace tangent.callerel.ui.lobby.character_setting
{
    public class WingToggleItem : MonoBehaviour
    {
        static Color32 COLOR_NORMAL = new Color32(150, 150, 150, 255);
        static Color32 COLOR_SELECT = new Color32(255, 255, 255, 255);

        [SerializeField]
        Toggle          i_objToggle = null;

        [SerializeField]
        Image           i_imgPortrait = null;

        VehicleData     m_objWingData = null;
        public VehicleData Data { get { return m_objWingData; } }

        public void SetData(VehicleData objWingData)
        {
            // The data is stored even when null; in that case the UI is left untouched.
            m_objWingData = objWingData;

            if (objWingData == null)
                return;

            // The sprite path is built from the ID. For example, ID 5 loads
            // "Sprite/WingPortrait/5"; if no sprite is found, the portrait gets null.
            var imgSource = Resources.Load<Sprite>("Sprite/WingPortrait/" + objWingData.ID.ToString());
            i_imgPortrait.sprite = imgSource;

            // ColorBlock is a struct, so it is copied, edited and assigned back for the change to
            // take effect.
            var objColorBlock = i_objToggle.colors;
            objColorBlock.normalColor = COLOR_NORMAL;
            objColorBlock.highlightedColor = COLOR_SELECT;
            objColorBlock.pressedColor = COLOR_SELECT;

            i_objToggle.colors = objColorBlock;

            i_objToggle.isOn = (Data.ID == MyInfo.Instance.CurrentVehicleID);
        }

        public void SetStateItem()
        {
            var objColorBlock = i_objToggle.colors;
            // Normal colour becomes white when the toggle is on and grey when it is off.
            objColorBlock.normalColor = (i_objToggle.isOn ? COLOR_SELECT : COLOR_NORMAL);
            i_objToggle.colors = objColorBlock;

            TLog.Log("ToggleSet ID :" + m_objWingData.ID);
        }  
        
        public void Select(bool bSelect)
        {
            // Only sets isOn; the colours update when SetStateItem runs.
            i_objToggle.isOn = bSelect;
        }

    } // class
} // namespace
