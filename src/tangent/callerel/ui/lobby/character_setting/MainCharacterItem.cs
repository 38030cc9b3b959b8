/*
 * One selectable character entry shown as a toggle with a portrait. SetData loads the portrait
 * from Resources by character ID, sets the toggle's colours and turns it on when the character is
 * the one MyInfo has as current. SetStateItem re-tints it from its on state, and Select turns it
 * on or off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using tangent.callerel.data;


namespace tangent.callerel.ui.lobby.character_setting {
    public class MainCharacterItem : MonoBehaviour {
        static private Color32 COLOR_NORMAL = new Color32(150, 150, 150, 255);
        static private Color32 COLOR_SELECT = new Color32(255, 255, 255, 255);

        // ui
        [SerializeField]
        private Toggle i_objToggle;

        [SerializeField]
        private Image i_imgPortrait;

        // property
        CharacterData m_objCharacterData;
        public CharacterData Data {
            get { return m_objCharacterData; }
        }

        // -------------------------------------
        // public
        // -------------------------------------
        public void SetData(CharacterData objCharacterData) {
            m_objCharacterData = objCharacterData;
            // A null character is stored but leaves the portrait, colours and toggle untouched.
            if(objCharacterData == null) {
                return;
            }

            Sprite sprite = Resources.Load<Sprite>("Sprite/CharacterPortrait/" + objCharacterData.CharacterID);
            i_imgPortrait.sprite = sprite;

            // set color.
            var toggleColor = i_objToggle.colors;
            toggleColor.normalColor = COLOR_NORMAL;
            toggleColor.highlightedColor = COLOR_SELECT;
            toggleColor.pressedColor = COLOR_SELECT;

            i_objToggle.colors = toggleColor;
            i_objToggle.isOn = (Data.CharacterID == MyInfo.Instance.CurrentCharacterID);
        }

        public void SetStateItem() {
            // set color.
            var toggleColor = i_objToggle.colors;
            // A toggle that is on keeps the bright colour even when not hovered, marking the
            // chosen character.
            toggleColor.normalColor = i_objToggle.isOn ? COLOR_SELECT : COLOR_NORMAL;

            i_objToggle.colors = toggleColor;
        }

        public void Select(bool bSelect) {
            i_objToggle.isOn = bSelect;
        }
    }
}
