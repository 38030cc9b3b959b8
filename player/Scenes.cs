// The scenes the game loads, as the Unity player would load them from its scene files: each builder creates the scene's
// root objects and the components on them; serialized references left empty get blank placeholders (see stubs/).
using tangent.callerel.data;
using tangent.callerel.loading;
using tangent.callerel.sound;
using tangent.callerel.ui;
using tangent.callerel.ui.game;
using tangent.callerel.ui.game.running;
using tangent.callerel.ui.common;
using tangent.callerel.ui.lobby;
using tangent.callerel.ui.lobby.main;
using tangent.callerel.ui.lobby.store;
using tangent.callerel.ui.popup;
using tangent.callerel.ui.sprite;
using UnityEngine;

public static partial class Scenes
{
    public const string First = "CheckPermission";

    public static void Register()
    {
        Engine.RegisterScene("CheckPermission", BuildCheckPermission);
        Engine.RegisterScene("Loading", BuildLoading);
        Engine.RegisterScene("Main", BuildMain);
        Engine.RegisterScene("Restart", BuildRestart);
    }

    static T Root<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    static T Child<T>(Component parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>A panel the scene holds hidden until the game shows it.</summary>
    static GameObject Hidden(Component parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.SetActive(false);
        return go;
    }

    /// <summary>A list whose rows are copies of a hidden row carrying T.</summary>
    static L List<L, T>(Component parent, string name) where L : RegularProductList where T : Component
    {
        L list = Child<L>(parent, name);
        list.i_objSource_ProductItem = Hidden(list, "Row");
        list.i_objSource_ProductItem.AddComponent<T>();
        return list;
    }

    static void BuildCheckPermission()
    {
        Root<CheckPermission>("CheckPermission");
    }

    static void BuildLoading()
    {
        // Global lives across scenes (Loading keeps it; Restart destroys it by name); SharedData must outlive a restart.
        Transform global = new GameObject("Global").transform;
        Child<BackButtonHandler>(global, "BackButtonHandler");
        Child<SoundManager>(global, "SoundManager");
        Child<PlayerPrefsSaveManager>(global, "PlayerPrefsSaveManager");
        GameObject hidden = new GameObject("HiddenObjectContainer");
        hidden.transform.SetParent(global, false);
        Root<SharedData>("SharedData");
        Root<GameCenterManager>("GameCenterManager");

        Loading loading = Root<Loading>("Canvas");
        loading.i_objGlobal = global.gameObject;
        loading.i_objHiddenObjectContainer = hidden;
        loading.i_objLoadData = Child<LoadData>(loading, "LoadData");
        // the popups the loading opens when it needs them; terms and consent open the exit popup on the back key
        loading.m_exitPopup = Hidden(loading, "ExitPopup").AddComponent<ExitPopup>();
        loading.m_TermsOfUser = Hidden(loading, "TermsOfUser").AddComponent<TermsOfUser>();
        loading.m_GDPR = Hidden(loading, "GDPR").AddComponent<GDPR>();
        loading.m_moreGame = Hidden(loading, "MoreGame").AddComponent<Tangent_MoreGameManager>();
        Root<Logo>("Logo").i_objLoading = loading;
    }

    static void BuildMain()
    {
        Root<UIManager>("UIManager");
        LobbyUIManager lobby = Root<LobbyUIManager>("LobbyUIManager");
        lobby.i_cvsLobby = new GameObject("LobbyCanvas");
        lobby.i_objMain = new GameObject("Main");
        lobby.i_objMain.transform.SetParent(lobby.i_cvsLobby.transform, false);
        Transform main = lobby.i_objMain.transform;
        Child<LobbyMain>(main, "LobbyMain");
        Child<Menu>(main, "Menu");
        Child<Level>(main, "Level");
        Child<Vehicle>(main, "Vehicle");
        Child<QuestGauge>(main, "QuestGauge");
        Child<WeeklyHunt>(main, "WeeklyHunt");
        Child<Asset>(main, "Asset");
        Child<CurrentDailyMissionInfo>(main, "CurrentDailyMissionInfo");
        GameUIManager game = Root<GameUIManager>("GameUIManager");
        Running running = Child<Running>(game, "Running");
        running.i_objRunningUI = Hidden(running, "RunningUI");
        PopupManager popups = Root<PopupManager>("PopupManager");
        StorePopup storePopup = Hidden(popups, "StorePopup").AddComponent<StorePopup>();
        storePopup.i_objRegularProductList = List<RegularProductList, StoreProductItem>(storePopup, "ProductList");
        Root<ConfirmPopup>("ConfirmPopup");
        Root<TopNotificationManager>("TopNotificationManager");
        Root<UISprite>("UISprite");
        Root<FlagSprite>("FlagSprite");
        Root<InGameTimeManager>("InGameTimeManager");
        BuildMainLobby(lobby, popups);
        BuildMainTasks(popups);
        BuildMainRun(game);
        BuildMainStore(lobby, popups, game);
    }

    static void BuildRestart()
    {
        Root<Restart>("Restart");
    }
}
