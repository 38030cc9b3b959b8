/*
 * Tests that drive the lobby through its public click handlers and the engine's input queue, then
 * check UI state, PlayerPrefs and what the engine recorded (opened URLs, Android calls, caught
 * exceptions, quit requests). Each test gets a new engine and empty data folder through the Fresh
 * base constructor. Most tests reach the lobby with StartupTests.StartToLobby, while the loading
 * and permission tests register and load the first scene themselves. Network tests set
 * Engine.Reachability and Engine.WwwRoot before opening the more-games panel, because the panel
 * only loads online. Singletons are read through their Instance properties at each use, since a
 * restart replaces them.
 */
using System;
using System.IO;
using System.Linq;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.callerel.sound;
using tangent.callerel.ui.lobby;
using tangent.callerel.ui.lobby.character_setting;
using tangent.callerel.ui.popup;
using tangent.gamelib.localization;
using tangent.gamelib.localization.component;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class LobbyTests : Fresh
{
    /// <summary>
    /// Read on each access and never cached, because a restart from the language or consent screens
    /// builds a new LobbyUIManager; the restart tests compare the new lobby's Setting with the old
    /// one to prove the scene was rebuilt.
    /// </summary>
    static LobbyUIManager Lobby { get { return LobbyUIManager.Instance; } }

    /// <summary>As a tap on a button does: the tapped object is the selected one while its handler runs.</summary>
    static void Tap(GameObject button, Action handler)
    {
        // Handlers that read EventSystem.current.currentSelectedGameObject see the button. The
        // selection is left in place after the handler returns.
        EventSystem.current.SetSelectedGameObject(button);
        handler();
    }

    static string WwwFolder()
    {
        // Walks up from the test binary's folder one parent at a time and returns the first folder
        // that has stubs/www, so it works at any build-output depth. It throws once the root has
        // been passed with no match.
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (Directory.Exists(Path.Combine(dir.FullName, "stubs", "www"))) return Path.Combine(dir.FullName, "stubs", "www");
        throw new DirectoryNotFoundException("stubs/www");
    }

    /// <summary>Opens the more-games panel online, served from stubs/www, and waits until its icons are shown.</summary>
    static Tangent_MoreGameManager OpenMoreGames()
    {
        // Without these two settings the click shows the offline notice instead of the panel (see
        // MoreGamesOfflineShowANotice), so both must be set before OnClick_MoreGameOpen.
        Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Engine.WwwRoot = WwwFolder();
        Lobby.OnClick_MoreGameOpen();
        Tangent_MoreGameManager panel = Lobby.m_moreGame;
        // Waits with a limit of 60 for every icon to have a sprite. All is true on an empty icon
        // list, so the wait only covers icons that exist. On failure the message lists the
        // engine's caught exceptions, so a load error appears in the test output.
        Assert.True(Engine.RunUntil(() => panel.gameIconInfos.All(i => i.m_imgIcon.sprite != null), 60), string.Join("\n", Engine.Exceptions));
        return panel;
    }

    [Fact]
    public void SettingsSaveTheSoundSwitchesAndShowTheBuild()
    {
        StartupTests.StartToLobby();
        Setting setting = Lobby.i_objSetting;
        setting.Open();
        // Only the prefix is fixed; the rest of the version text may carry build details.
        Assert.StartsWith("1.0.0", setting.i_txtVersion.text);
        // The check mark means the sound is off. It is unset at start, and set after each click
        // turns its sound off.
        Assert.False(setting.i_objBGMCheck.activeSelf);

        setting.OnClick_BGMSound();
        setting.OnClick_EffectSound();
        Assert.False(SoundManager.Instance.IsBGMSound);
        Assert.True(setting.i_objBGMCheck.activeSelf);
        Assert.True(setting.i_objEffectCheck.activeSelf);
        // The -1 default tells a missing key apart from a saved 0, so these asserts prove the off
        // state was written and is not just the default.
        Assert.Equal(0, PlayerPrefs.GetInt("BGMSoundOn", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("EffectSoundOn", -1));

        // Tap rather than a plain call, so the support handler runs with its own text object
        // selected, as on a real tap.
        Tap(setting.i_txtSuppot.gameObject, setting.OnClick_Suppot);
        // The help page depends on the language; the Korean test below expects a different page
        // after its restart.
        Assert.Equal("https://velrovo.zendesk.com/hc/en-us", Engine.OpenedUrls.Last());
        setting.OnClick_GDPR();
        Assert.True(setting.m_GDPR.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ALanguagePickedAfterARestartFromTheConsentScreenIsTaken()
    {
        StartupTests.StartToLobby();
        Setting setting = Lobby.i_objSetting;
        setting.Open();
        setting.OnClick_Language();
        // The picker is closed without a pick before the restart, and this state is what the later
        // pick must survive.
        setting.m_Language.OnClick_Close();   // left without a pick
        setting.OnClick_GDPR();
        // Quitting from the consent screen reloads Main. The wait requires a new Setting instance
        // and an active lobby canvas, with a limit of 3000.
        setting.m_GDPR.OnClick_Quit_Yes();
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main" && Lobby != null && Lobby.i_objSetting != setting && Lobby.i_cvsLobby.activeInHierarchy, 3000));

        Lobby.i_objSetting.Open();
        Lobby.i_objSetting.OnClick_Language();
        // Single throws if the Japanese row is missing or appears twice.
        Lobby.i_objSetting.m_Language.i_objLanguageHolder.GetComponentsInChildren<LanguageItem>().Single(i => i.currentLanguageText == "Japanese").OnClick_Select();
        // The pick is only saved after the confirm popup's OK. The assert below checks that it was
        // saved.
        ConfirmPopup.Instance.OnClick_OK();
        Assert.Equal("Japanese", PlayerPrefs.GetString("SelectLanguage"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ChosenLanguageRestartsTheGameInThatLanguage()
    {
        StartupTests.StartToLobby();
        Setting setting = Lobby.i_objSetting;
        setting.Open();
        setting.OnClick_Language();
        LanguageItem[] rows = setting.m_Language.i_objLanguageHolder.GetComponentsInChildren<LanguageItem>();
        // One row per language from the localization manager's list.
        Assert.Equal(LocalizationManager.Instance.GetLanguageList().Length, rows.Length);
        LanguageItem korean = rows.Single(i => i.currentLanguageText == "Korean");
        korean.OnClick_Select();
        ConfirmPopup.Instance.OnClick_OK();
        Assert.Equal("Korean", PlayerPrefs.GetString("SelectLanguage"));

        // The confirm starts the restart. Two frames let it begin, and then the test waits for the
        // new lobby.
        Engine.Run(2);
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main" && Lobby != null && Lobby.i_cvsLobby.activeInHierarchy, 3000));
        // Five more frames let start-up work that follows the lobby's appearance run before the
        // checks.
        Engine.Run(5);
        Assert.Empty(Engine.Exceptions);
        Assert.Equal("Korean", LocalizationManager.Instance.Language);
        // The first localized text component found must now show its Korean text.
        Assert.Equal("설정", UnityEngine.Object.FindObjectOfType<LocalizedTextComponent>().GetComponent<UnityEngine.UI.Text>().text);
        Tap(Lobby.i_objSetting.i_txtSuppot.gameObject, Lobby.i_objSetting.OnClick_Suppot);
        Assert.Equal("https://velrovo.zendesk.com/hc/ko", Engine.OpenedUrls.Last());

        // what the reload left: both box tables, one weekly-event handler and one wing handler (the new run's)
        VehicleInventory.Instance.AddVehicle(1);
        // Adding a vehicle brings up the curtain-call popup, which shows that the reloaded wing
        // handler reacts.
        Assert.True(PopupManager.Instance.i_objCurtainCall.gameObject.activeSelf);
        // Both box types must yield a reward, so both box tables are loaded after the reload.
        MysteryBoxDataManager.Instance.PickReward(ITEM_PREDEFINED_ID.T_RANDOM_BOX, 0);
        MysteryBoxDataManager.Instance.PickReward(ITEM_PREDEFINED_ID.T_SUPER_RANDOM_BOX, 0);
        // A new game followed by collecting items until the weekly event is done should leave the
        // completion flag set in the running data.
        GameDataManager.Instance.NewGame();
        while (!WeeklyEventManager.Instance.IsDone) WeeklyEventManager.Instance.ObtainItem();
        Assert.True(GameDataManager.Instance.RunningData.IsCompleteWeeklyEvent);
    }

    [Fact]
    public void BackKeyClosesThePopupThenAsksToQuit()
    {
        StartupTests.StartToLobby();
        Lobby.i_objSetting.Open();
        // The first back press closes the topmost popup (settings) and does not quit. The second
        // press, with nothing open, asks to quit, and OK sets Engine.QuitRequested.
        Input.QueueKey(KeyCode.Escape);
        Engine.Run(2);
        Assert.False(Lobby.i_objSetting.gameObject.activeSelf);
        Assert.False(Engine.QuitRequested);

        Input.QueueKey(KeyCode.Escape);
        Engine.Run(2);
        Assert.True(ConfirmPopup.Instance.i_objConfirmPopup.activeSelf);
        ConfirmPopup.Instance.OnClick_OK();
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void BackKeyWithNothingOpenInLoadingIsIgnored()
    {
        // StartToLobby is skipped so that the back key arrives in the Loading scene while no popup
        // is open.
        Scenes.Register();
        Engine.LoadSceneNow(Scenes.First);
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Loading", 600));
        Input.QueueKey(KeyCode.Escape);
        Engine.Run(2);
        Assert.Empty(Engine.Exceptions);
        // The scene is unchanged and nothing threw, so the key was ignored.
        Assert.Equal("Loading", Engine.ActiveScene);
    }

    [Fact]
    public void VehicleBoughtAndSelectedAndOptionTurnedOffAreKept()
    {
        StartupTests.StartToLobby();
        // 5000 coins are exactly spent by the purchase below, which leaves 0.
        Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, 5000);
        // Open(0) shows the vehicle tab and Open(1) shows the wing tab, as the wing tests use.
        Tap(Lobby.i_objMain, () => Lobby.i_objCharacterSetting.Open(0));
        TabSelectVehicle tab = UnityEngine.Object.FindObjectOfType<TabSelectVehicle>();

        // With option 1 chosen, each Select toggles it, and the price label switches between the
        // TurnOff and TurnOn texts.
        tab.i_objOptionList.OnBtnOptionClick(1);
        tab.OnClick_Select();
        Assert.Equal("TurnOff", tab.i_txtVehiclePrice.text);
        tab.OnClick_Select();
        Assert.Equal("TurnOn", tab.i_txtVehiclePrice.text);

        // Forcing vehicle 1 and selecting it buys and equips it in one step, so the current
        // vehicle becomes 1 and the coins drop to 0.
        tab.i_objVehicleList.SelectItemForce(1);
        tab.OnClick_Select();
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(1, MyInfo.Instance.CurrentVehicleID);
        Assert.Equal(0, Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.COIN));
        Assert.True(PopupManager.Instance.i_objCurtainCall.gameObject.activeSelf);

        // The checks after DataClear expect the bought vehicle, and option 1 in its off state, to
        // remain.
        VehicleInventory.Instance.DataClear();
        VehicleState state = VehicleInventory.Instance.GetVehicleState(0);
        Assert.True(VehicleInventory.Instance.HasVehicle(1));
        Assert.True(state.HasOption(1));
        Assert.False(state.IsOptionActivated(1));
    }

    [Fact]
    public void WingWithoutEnoughCoinsIsNotBoughtAndSkillsFollowTheOptions()
    {
        StartupTests.StartToLobby();
        Tap(Lobby.i_objMain, () => Lobby.i_objCharacterSetting.Open(1));
        TabSelectWing tab = UnityEngine.Object.FindObjectOfType<TabSelectWing>();
        // The true argument includes inactive rows. Rows without Data are skipped, and Single
        // needs exactly one row for wing 1.
        WingToggleItem feather = tab.i_wingList.GetComponentsInChildren<WingToggleItem>(true).Single(i => i.Data != null && i.Data.ID == 1);
        tab.OnChange_Wing(feather.gameObject);
        tab.OnClick_Select();
        // With no coins the not-enough popup shows, nothing is bought, and vehicle 0 stays
        // current.
        Assert.True(PopupManager.Instance.i_objNotEnoughAsset.gameObject.activeSelf);
        Assert.False(VehicleInventory.Instance.HasVehicle(1));
        Assert.Equal(0, MyInfo.Instance.CurrentVehicleID);

        VehicleState rocket = VehicleInventory.Instance.AddVehicle(2, false);
        // The skill list follows the options: SuperJump is present while option 0 is on, and the
        // list is empty once that option is turned off.
        Assert.Contains(VehicleSkillType.SuperJump, rocket.ActiveSkillList);
        VehicleInventory.Instance.SetVehicleOptionActive(2, 0, false);
        Assert.Empty(rocket.ActiveSkillList);
    }

    [Fact]
    public void MoreGamesFillTheIconsFromThePromotionList()
    {
        // The package listed as installed is the only icon whose got-it mark should show.
        Engine.InstalledPackages = new[] { "com.example.racing" };
        StartupTests.StartToLobby();
        Tangent_MoreGameManager panel = OpenMoreGames();
        Assert.True(panel.gameObject.activeSelf);
        Assert.NotNull(panel.m_imgBG.sprite);
        string[] packages = panel.gameIconInfos.Select(i => i.m_packageInfo.AOS_PACKAGE).ToArray();
        // Three different packages fill the icons, and the placeholder package id is never used.
        Assert.Equal(3, packages.Distinct().Count());
        Assert.DoesNotContain("YOUR_ANDROID_PACKAGE_ID", packages);
        Assert.All(panel.gameIconInfos, i => Assert.NotNull(i.m_imgIcon.sprite));
        Assert.Equal(new[] { "com.example.racing" }, panel.gameIconInfos.Where(i => i.m_imgGotIt.gameObject.activeSelf).Select(i => i.m_packageInfo.AOS_PACKAGE));

        panel.gameIconInfos[0].OnClick();
        // Clicking an icon opens the store page for that icon's package.
        Assert.Equal("market://details?id=" + packages[0], Engine.OpenedUrls.Last());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MoreGamesImagesReopenedFromTheCacheKeepTheirSize()
    {
        StartupTests.StartToLobby();
        // The first open downloads and caches the images. StartAgain restarts with the same data
        // folder, so the second open reads them from the cache.
        OpenMoreGames();

        StartupTests.StartAgain();
        Tangent_MoreGameManager panel = OpenMoreGames();
        // Cached icons must come back at the served size of 4 by 4, and the background at width 4.
        Assert.All(panel.gameIconInfos, i => Assert.Equal((4, 4), (i.m_imgIcon.sprite.texture.width, i.m_imgIcon.sprite.texture.height)));
        Assert.Equal(4, panel.m_imgBG.sprite.texture.width);
    }

    [Fact]
    public void MoreGamesOfflineShowANotice()
    {
        // No reachability is set here, so the lobby is offline and the click must show the network
        // notice, not the panel.
        StartupTests.StartToLobby();
        Lobby.OnClick_MoreGameOpen();
        Assert.True(ConfirmPopup.Instance.i_objConfirmPopup.activeSelf);
        Assert.Equal(LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_NETWORK_CONNECT").Text, ConfirmPopup.Instance.i_txtContents.text);
        Assert.False(Lobby.m_moreGame.gameObject.activeSelf);
    }

    [Fact]
    public void WatchedLobbyVideoGrantsTheReward()
    {
        StartupTests.StartToLobby();
        // The label shows the reward amount, 30, which the callback below grants.
        Assert.Equal("x30", Lobby.i_txtAdCount.text);
        GameObject button = Lobby.i_cvsLobby.transform.Find("Button_Free").gameObject;
        Tap(button, Lobby.OnClick_AdRewardVideo);
        Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.ShowVideo(30_Coins)", Engine.AndroidCalls);

        long coins = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.COIN);
        // SendMessage calls the same callback the video plugin would call. Coins rise by exactly
        // 30, and the reward popup shows.
        Lobby.gameObject.SendMessage("videoCallBack");
        Assert.Equal(coins + 30, Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.COIN));
        Assert.True(PopupManager.Instance.i_objADRewardPopup.gameObject.activeSelf);
    }

    [Fact]
    public void PlatformMenuAsksForASignInThatIsRefused()
    {
        StartupTests.StartToLobby();
        GaneCenterMenu menu = UnityEngine.Object.FindObjectOfType<GaneCenterMenu>();
        menu.OnClick_GameCenterMenu();
        Assert.True(menu.i_buttonPackage.activeSelf);
        menu.i_btnAchievement.Click();
        // The achievement click saves login type 1 and asks for a sign-in. The sign-in is refused,
        // so the platform login flag stays false and the achievements UI is not opened.
        Assert.Equal(1, PlayerPrefs.GetInt("LoginType", -1));
        Assert.False(SharedData.Instance.isPlatformLogin);
        Assert.DoesNotContain("Social.ShowAchievementsUI()", Engine.AndroidCalls);
        // A second click on the menu button folds the button group away again.
        menu.OnClick_GameCenterMenu();
        Assert.False(menu.i_buttonPackage.activeSelf);
    }

    [Fact]
    public void AndroidAsksForThePhonePermissionBeforeLoading()
    {
        // On Android a CheckPermission scene comes before Loading. Pressing OK requests the
        // permission and moves on to Loading.
        Engine.Platform = RuntimePlatform.Android;
        Scenes.Register();
        Engine.LoadSceneNow(Scenes.First);
        Engine.Run(5);
        Assert.Equal("CheckPermission", Engine.ActiveScene);
        PermissionPopup popup = UnityEngine.Object.FindObjectOfType<PermissionPopup>();
        popup.OnClick_OK();
        Engine.Run(2);
        Assert.Equal("Loading", Engine.ActiveScene);
        Assert.Contains(Engine.AndroidCalls, c => c.Contains("requestPermissions"));
    }

    [Fact]
    public void WingWhoseIDIsNotItsPlaceIsLoadedShownAndSelected()
    {
        // a wing with a UI model but no game model, whose ID (5) is not its place in the lists (3)
        VehicleDataManager.Instance.SetData("VehicleID,Index,PrefabUIModelFile,PrefabGameModelFile,PaymentType,Price,Skills\n5,0,Wing_Glider_UI,,COIN,10,\n");
        StartupTests.StartToLobby();
        Assert.NotNull(tangent.callerel.resource.ResourceManager.Instance.AcquireUIVehicleModel(this, 5, 0));
        VehicleInventory.Instance.AddVehicle(5, false);
        // With wing 5 owned and current, the vehicle tab's price label shows the selected text.
        MyInfo.Instance.ChangeVehicle(5);
        string selected = LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_SELECTED").Text;
        Tap(Lobby.i_objMain, () => Lobby.i_objCharacterSetting.Open(0));
        Assert.Equal(selected, UnityEngine.Object.FindObjectOfType<TabSelectVehicle>().i_txtVehiclePrice.text);

        Lobby.i_objCharacterSetting.OpenTab(1);
        TabSelectWing tab = UnityEngine.Object.FindObjectOfType<TabSelectWing>();
        tab.OnChange_Wing(tab.i_wingList.GetComponentsInChildren<WingToggleItem>(true).Single(i => i.Data != null && i.Data.ID == 2).gameObject);
        // Next moves on from wing 2, and the test expects it to reach the current wing 5, whose
        // label then reads as selected.
        tab.i_wingManager.OnClick_Next();
        tab.OnChange_DisplayOption(0);
        Assert.Equal(selected, tab.i_txtWingPrice.text);

        // Init rebuilds the list, and the forced selection by ID 2 must switch on the toggle of
        // the row whose data ID is 2.
        tab.i_wingList.Init();
        tab.i_wingList.SelectWingForce(2);
        WingToggleItem rocket = tab.i_wingList.GetComponentsInChildren<WingToggleItem>(true).Single(i => i.Data != null && i.Data.ID == 2);
        Assert.True(rocket.GetComponentInChildren<UnityEngine.UI.Toggle>(true).isOn);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TwoUnlocksInARowShowOneModelAndOneBackReturnsToTheLobby()
    {
        StartupTests.StartToLobby();
        // Two unlocks in a row must leave a single model in the curtain call, not one stacked on
        // the other.
        CharacterInventory.Instance.AddCostume(0, 1);
        CharacterInventory.Instance.AddCostume(1, 0);
        CurtainCall curtain = PopupManager.Instance.i_objCurtainCall;
        Assert.Equal(1, curtain.i_objCostume.transform.childCount);

        // Forty frames let the curtain call play before one back press closes it and returns to
        // the lobby main.
        Engine.Run(40);
        Input.QueueKey(KeyCode.Escape);
        Engine.Run(2);
        Assert.False(curtain.gameObject.activeSelf);
        Assert.True(Lobby.i_objMain.activeSelf);
    }

    [Fact]
    public void ScreensAndButtonsWorkWithNothingSelected()
    {
        StartupTests.StartToLobby();
        // Nothing is selected, so handlers that read the selected object get null here.
        Assert.Null(EventSystem.current.currentSelectedGameObject);
        Lobby.i_objStore.Open();   // as the result screen's shop button opens it, from code
        Assert.True(Lobby.i_objStore.gameObject.activeSelf);
        Input.QueueKey(KeyCode.Escape);
        Engine.Run(2);
        Assert.False(Lobby.i_objStore.gameObject.activeSelf);
        Lobby.i_objCharacterSetting.Open(1);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<TabSelectWing>());
        // Both handlers are called without Tap, and they must still start the video and open the
        // help page.
        Lobby.OnClick_AdRewardVideo();
        Lobby.i_objSetting.OnClick_Suppot();
        Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.ShowVideo(30_Coins)", Engine.AndroidCalls);
        Assert.Equal("https://velrovo.zendesk.com/hc/en-us", Engine.OpenedUrls.Last());
    }

    [Fact]
    public void ARunStartedWithAPopupOverTheLobbyLeavesTheLobbyMainHidden()
    {
        StartupTests.StartToLobby();
        Lobby.i_objSetting.Open();
        // Starting a run closes the open settings popup and hides the lobby main.
        Lobby.OnClick_StartGame();
        Assert.False(Lobby.i_objSetting.gameObject.activeSelf);
        Assert.False(Lobby.i_objMain.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AConfirmOpenedByAConfirmsCallbackStaysShownAndTakesTheBackKey()
    {
        StartupTests.StartToLobby();
        ConfirmPopup confirm = ConfirmPopup.Instance;
        // The OK callback opens a second confirm, and the popup must stay open with the new text
        // instead of closing after the callback.
        confirm.Open("", "first", r => confirm.Open("", "second", null, ConfirmPopup.BUTTON_TYPE.OK));
        confirm.OnClick_OK();
        Assert.True(confirm.i_objConfirmPopup.activeSelf);
        Assert.Equal("second", confirm.i_txtContents.text);
        Input.QueueKey(KeyCode.Escape);
        Engine.Run(2);
        Assert.False(confirm.i_objConfirmPopup.activeSelf);
        Assert.True(Lobby.i_objMain.activeSelf);
    }

    [Fact]
    public void MoreGamesImageThatFailsToLoadClosesThePanelUncachedAndItReopens()
    {
        StartupTests.StartToLobby();
        // The stub folder is copied into this test's data folder so that files can be moved or
        // deleted without touching the shared stubs.
        string from = WwwFolder(), root = Path.Combine(Application.persistentDataPath, "www"), cache = Path.Combine(Application.persistentDataPath, "DnImages");
        // Folders are created first because File.Copy needs the target folder to exist. Paths map
        // by swapping the stub prefix for the copy's root.
        foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories)) Directory.CreateDirectory(dir.Replace(from, root));
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) File.Copy(file, file.Replace(from, root));
        string arcade = Path.Combine(root, "promo-cdn.example", "new_morelist", "arcade");
        // The close-button image is moved out of the served tree; it is put back after the first
        // round.
        File.Move(Path.Combine(arcade, "img", "x.png"), Path.Combine(root, "x.png"));
        File.Delete(Path.Combine(arcade, "icon", "puzzle.png"));
        Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Engine.WwwRoot = root;

        // the panel's close button image fails, then (with it back) a game's icon: each closes the panel and is not cached
        foreach (string missing in new[] { "x", "puzzle" })
        {
            // Each round waits, with a limit of 60, for the failed image to close the panel, and
            // then expects no cached file for it.
            Lobby.OnClick_MoreGameOpen();
            Assert.True(Engine.RunUntil(() => !Lobby.m_moreGame.gameObject.activeSelf, 60), string.Join("\n", Engine.Exceptions));
            Assert.False(File.Exists(Path.Combine(cache, missing + ".png")));
            // The close image is restored so that the second round fails only on the deleted icon.
            if (missing == "x") File.Move(Path.Combine(root, "x.png"), Path.Combine(arcade, "img", "x.png"));
        }
        // OpenMoreGames serves the intact stub folder again, so the panel must open fully after
        // the failures.
        OpenMoreGames();
        Assert.Empty(Engine.Exceptions);
    }
}
