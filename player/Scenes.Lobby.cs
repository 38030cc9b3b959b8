// The Main scene's lobby screens: settings with the language picker, the character setting with its vehicle and wing
// tabs, more games, the ad reward button, the platform menu and a label shown in the current language.
using System.Collections.Generic;
using tangent.callerel.data;
using tangent.callerel.ui.lobby;
using tangent.callerel.ui.lobby.character_setting;
using tangent.callerel.ui.popup;
using tangent.gamelib.localization.component;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildMainLobby(LobbyUIManager lobby, PopupManager popups)
    {
        Transform canvas = lobby.i_cvsLobby.transform;
        Transform main = lobby.i_objMain.transform;

        GameObject label = new GameObject("Text_Setting");
        label.transform.SetParent(Child<Button>(main, "Button_Setting").transform, false);
        label.AddComponent<Text>();
        LocalizedTextComponent localized = label.AddComponent<LocalizedTextComponent>();
        localized.CategoryId = "UI";
        localized.PhraseId = "SETTING_TITLE";

        // the language picker wakes (and hides itself) when the settings panel first opens
        Setting setting = Hidden(canvas, "Setting").AddComponent<Setting>();
        setting.m_Language = Child<SelectLanguagePopup>(setting, "SelectLanguagePopup");
        // the source row stands active under a hidden holder, so its copies show
        setting.m_Language.i_objLanguageItem = Child<LanguageItem>(Hidden(setting.m_Language, "Source").transform, "LanguageItem").gameObject;
        setting.m_GDPR = Hidden(setting, "GDPR").AddComponent<GDPR>();
        lobby.i_objSetting = setting;

        CharacterSetting character = Hidden(canvas, "CharacterSetting").AddComponent<CharacterSetting>();
        TabSelectVehicle vehicles = Child<TabSelectVehicle>(character, "TabSelectVehicle");
        vehicles.i_objVehicleItem = CarouselItem(vehicles, "VehicleItem");
        TabSelectWing wings = Child<TabSelectWing>(character, "TabSelectWing");
        wings.i_objWingItem = CarouselItem(wings, "WingItem");
        character.i_listTabWindow = new List<TabWindow> { vehicles, wings };
        lobby.i_objCharacterSetting = character;

        Tangent_MoreGameManager moreGame = Hidden(canvas, "MoreGame").AddComponent<Tangent_MoreGameManager>();
        for (int i = 0; i < 3; i++) moreGame.gameIconInfos.Add(Child<Tangent_MoreGameIcon>(moreGame, "Icon" + i));
        lobby.m_moreGame = moreGame;

        Child<Button>(canvas, "Button_Free");
        Child<GaneCenterMenu>(main, "GameCenterMenu");
        if (popups.i_objCurtainCall == null) popups.i_objCurtainCall = Hidden(popups, "CurtainCall").AddComponent<CurtainCall>();
    }

    /// <summary>A carousel entry: its first child turns (the rotation controller) and holds the model under its own first child.</summary>
    static GameObject CarouselItem(Component parent, string name)
    {
        GameObject item = Hidden(parent, name);
        CenterSelectItem center = item.AddComponent<CenterSelectItem>();
        center.i_rtfmRotController = (RectTransform)new GameObject("RotController").transform;
        center.i_rtfmRotController.SetParent(item.transform, false);
        new GameObject("Model").transform.SetParent(center.i_rtfmRotController, false);
        return item;
    }
}
