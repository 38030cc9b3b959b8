/*
 * Fills its own transform with one MainCharacterItem per CharacterData and keeps them in
 * m_listItem so SelectCharacterForce can switch one on by character ID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using tangent.gamelib;
using tangent.callerel.data;

namespace tangent.callerel.ui.lobby.character_setting {
    public class MainCharacterList : MonoBehaviour {
        public GameObject i_objMainCharacterItem;

        // property
        List<MainCharacterItem> m_listItem = new List<MainCharacterItem>();
        int m_nSelectedCharacterID;

        MainCharacterItem m_currentCharacterItem;

        // -------------------------------------
        // public
        // -------------------------------------
        public void Init() {
            Transform parent = this.transform;
            GameObjectTool.RemoveAllChild(parent);

            foreach (CharacterData tableData in CharacterDataManager.Instance.CharacterDataArray) {
                // Instantiate makes a free-standing copy of the prefab, which is then parented
                // under this list.
                GameObject instance = Instantiate(i_objMainCharacterItem);
                MainCharacterItem ui = instance.GetComponent<MainCharacterItem>();
                ui.SetData(tableData);
                instance.SetActive(true);
                // SetParent keeps the world transform, so scale and position are reset afterwards
                // to match the parent's local space.
                instance.transform.SetParent(parent);
                instance.transform.localScale = Vector3.one;
                instance.transform.localPosition = Vector3.zero;

                m_listItem.Add(ui);
            }
        }

        public void SelectCharacterForce(int nCharacterID) {
            // Takes the first item with a matching ID; an unknown ID logs a warning and leaves
            // every toggle as it was.
            MainCharacterItem item = m_listItem.Find((MainCharacterItem characterItem) => {
                return (characterItem.Data.CharacterID == nCharacterID);
            });

            if(item == null) {
                TLog.LogWarning("SelectCharacterForce failed");
                return;
            }

            item.Select(true);
        }
    }
}
