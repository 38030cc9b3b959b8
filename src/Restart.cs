/*
 * Resets the game by clearing the data of twelve singleton managers, destroying the object named
 * Global, and loading the Loading scene, all in Start.
 */
using UnityEngine;

using tangent.callerel.ui.popup;
using tangent.callerel.data;
using tangent.callerel.ui.game;
using tangent.callerel.ui.lobby;
using tangent.callerel.ui;
using tangent.callerel.resource;
using tangent.callerel.item;

using UnityEngine.SceneManagement;

public class Restart : MonoBehaviour {

	// Use this for initialization
	void Start () {
        PopupManager.Instance.DataClear();
        ConfirmPopup.Instance.DataClear();
        GameDataManager.Instance.DataClear();
        UserTaskManager.Instance.DataClear();
        GameUIManager.Instance.DataClear();
        LobbyUIManager.Instance.DataClear();
        UIManager.Instance.DataClear();
        BackButtonHandler.Instance.DataClear();
        ResourceManager.Instance.DataClear();
        Inventory.Instance.DataClear();
        CharacterInventory.Instance.DataClear();
        VehicleInventory.Instance.DataClear();

        // GameObject.Find looks the object up by name, so this removes only an active object
        // called exactly Global.
        Destroy(GameObject.Find("Global"));

        SceneManager.LoadScene("Loading");
    }
}
