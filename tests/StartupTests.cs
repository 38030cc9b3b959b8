/*
 * Drives the game from its first scene to the lobby and checks what startup sets up. That covers
 * the loading tip's language, the login type and first-run flag, the language chosen from saved
 * and device settings, and the Korean terms agreement. It also covers CSV row parsing and
 * culture-independent number reading. StartToLobby and StartAgain are shared with the run and
 * store tests. StartAgain keeps only the saved data folder between two starts, so whatever
 * survives it must have been saved.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.callerel.loading;
using tangent.callerel.ui.popup;
using tangent.callerel.ui.lobby;
using tangent.callerel.ui.lobby.main;
using tangent.gamelib.localization;
using tangent.gamelib.localization.component;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartupTests : Fresh
{
    /// <summary>Starts the program's first scene and runs frames until the lobby is open in Main.</summary>
    public static void StartToLobby()
    {
        Scenes.Register();
        Engine.LoadSceneNow(Scenes.First);
        // The lobby counts as open when Main is active, the lobby singleton exists and its canvas
        // is active in the hierarchy. On a timeout the message carries the exceptions and the last
        // 15 log lines.
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main" && LobbyUIManager.Instance != null
            && LobbyUIManager.Instance.i_cvsLobby.activeInHierarchy, 3000), "the lobby did not open: " + string.Join("\n", Engine.Exceptions) + string.Join("\n", Engine.Logs.TakeLast(15)));
        // A few more frames let the lobby objects finish starting before tests click them.
        Engine.Run(5);
    }

    /// <summary>Ends the process without a quit (as the system ends a paused app) and starts the game again on the saved values.</summary>
    public static void StartAgain()
    {
        // Read before the constructor so the saved folder can be put back after it.
        string data = Environment.GetEnvironmentVariable("TANGENT_DATA_PATH");
        new StartupTests();   // a new process: the engine and the game's statics afresh (in a new folder) ...
        Environment.SetEnvironmentVariable("TANGENT_DATA_PATH", data);   // ... on the saved values
        // Reset then brings the engine up again on the restored folder.
        Engine.Reset();
        StartToLobby();
    }

    static string[] Column(string file, string language)
    {
        // Keeps only lines containing a comma, so blank lines are dropped; the first kept line is
        // the header.
        string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", file)).Where(l => l.Contains(',')).ToArray();
        int index = Array.IndexOf(lines[0].Split(','), language);
        return lines.Skip(1).Select(l => l.Split(',')[index]).ToArray();
    }

    [Fact]
    public void FirstStartGoesFromTheFirstSceneToTheLobby()
    {
        Scenes.Register();
        Engine.LoadSceneNow(Scenes.First);
        // Waits for the Loading scene with its data loader present and a login type already saved.
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Loading" && UnityEngine.Object.FindObjectOfType<LoadData>() != null
            && PlayerPrefs.HasKey("LoginType"), 600));
        string tip = UnityEngine.Object.FindObjectOfType<Loading>().i_objLoadingText.GetComponent<Text>().text;
        // The tip shown must be one of the English entries of that string file.
        Assert.Contains(tip, Column("StringData/1210375186.csv", "English"));

        StartToLobby();
        Assert.Empty(Engine.Exceptions);
        Assert.Equal("English", LocalizationManager.Instance.Language);
        Assert.NotEmpty(ProductDataManager.Instance.GetList(ITEM_CATEGORY_TYPE.GAME_CASH));
        Assert.Equal("1", PlayerPrefs.GetString("FirstRun"));
        // A first start logs in by device, saved as the enum's int value.
        Assert.Equal((int)Loading.LoginType.Device, PlayerPrefs.GetInt("LoginType", -1));
        // A fresh profile starts at level 1 with no rides.
        Assert.Equal("<color=white>Lv.</color>1", UnityEngine.Object.FindObjectOfType<Level>().i_txtLevel.text);
        Assert.Equal("x0", UnityEngine.Object.FindObjectOfType<Vehicle>().i_txtVehicleAmount.text);
    }

    [Fact]
    public void PopupsStayHiddenUntilTheGameAsksForThem()
    {
        Scenes.Register();
        Engine.LoadSceneNow(Scenes.First);
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Loading", 600));
        Engine.Run(3);
        Loading loading = UnityEngine.Object.FindObjectOfType<Loading>();
        // Each of the loading scene's popups must start hidden.
        Component[] popups = { loading.m_TermsOfUser, loading.m_GDPR, loading.m_exitPopup, loading.m_moreGame };
        Assert.All(popups, p => Assert.False(p.gameObject.activeSelf));

        StartToLobby();
        Assert.False(PopupManager.Instance.i_objStorePopup.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void KoreanDeviceMustAgreeToTheTermsBeforeLoading()
    {
        // The device language is set before the first scene loads, and for Korean the terms screen
        // comes up.
        Engine.Language = SystemLanguage.Korean;
        Scenes.Register();
        Engine.LoadSceneNow(Scenes.First);
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<TermsOfUser>() != null, 600));
        // Sixty frames later the game is still on Loading with no login saved, so loading waits
        // for agreement.
        Engine.Run(60);
        Assert.Equal("Loading", Engine.ActiveScene);
        Assert.False(PlayerPrefs.HasKey("LoginType"));
        string tip = UnityEngine.Object.FindObjectOfType<Loading>().i_objLoadingText.GetComponent<Text>().text;
        Assert.Contains(tip, Column("StringData/1210375186.csv", "Korean"));

        TermsOfUser terms = UnityEngine.Object.FindObjectOfType<TermsOfUser>();
        // Escape opens the terms' exit popup; closing it returns to the terms without leaving.
        Input.QueueKey(KeyCode.Escape);
        Engine.Step();
        Assert.True(terms.m_ExitPopup.gameObject.activeSelf);
        terms.m_ExitPopup.OnClick_Close();
        // Both agreements are given, after which loading goes on to the lobby and the agreement is
        // saved as 1.
        terms.OnClick_FirstAgree();
        terms.OnClick_SecondAgree();
        StartToLobby();
        Assert.Equal(1, PlayerPrefs.GetInt("TermsOfUseAgreed", 0));
        Assert.Equal("Korean", LocalizationManager.Instance.Language);
    }

    [Theory]
    [InlineData("Japanese", SystemLanguage.Korean, "Japanese")]
    [InlineData(null, SystemLanguage.Arabic, "English")]
    public void SavedLanguageWinsAndAnUnsupportedDeviceLanguageFallsBack(string saved, SystemLanguage device, string expected)
    {
        if (saved != null) PlayerPrefs.SetString("SelectLanguage", saved);
        // FirstRun and the terms flag are preset as a previous start leaves them, so the Korean
        // device in the first case does not stop at the terms.
        PlayerPrefs.SetString("FirstRun", "1");
        PlayerPrefs.SetInt("TermsOfUseAgreed", 1);
        Engine.Language = device;
        StartToLobby();
        // A saved Japanese wins over the Korean device, and Arabic with nothing saved falls back
        // to English.
        Assert.Equal(expected, LocalizationManager.Instance.Language);
    }

    /// <summary>
    /// Header names map onto these properties: ID and Name are filled, and columns with no property
    /// (end, Other) are ignored.
    /// </summary>
    public class Row : CSV2ClassBase
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    class Rows : CSV2Class<Row> { }

    [Fact]
    public void CsvRowsSplitOnCommasOutsideQuotes()
    {
        Rows rows = new Rows();
        // The quoted field keeps both its comma and its quotes, the line without a comma is
        // skipped, and row 2's trailing empty field is accepted.
        rows.Load("ID,Name,end\r\n1,\"a, b\",x\r\nno comma here\r\n2,c,\r\n");
        Assert.Equal(new[] { 1, 2 }, rows.All.Select(r => r.ID));
        Assert.Equal("\"a, b\"", rows.All[0].Name);
        Assert.Equal("c", rows.All[1].Name);

        Rows shortRow = new Rows();
        // A row shorter than its header leaves the missing Name as an empty string.
        shortRow.Load("ID,Other,Name\n5,x");
        Assert.Equal(5, shortRow.All.Single().ID);
        Assert.Equal(string.Empty, shortRow.All.Single().Name);
    }

    [Fact]
    public void ALanguageSetInTheLobbyReachesItsLocalizedLabels()
    {
        StartToLobby();
        // The label already shown in the lobby must change with the language, without being
        // reopened.
        LocalizationManager.Instance.SetLanguage("Korean");
        Assert.Equal("설정", UnityEngine.Object.FindObjectOfType<LocalizedTextComponent>().GetComponent<Text>().text);
    }

    [Fact]
    public void ACommaDecimalDeviceReadsDotDecimalDataAsWritten()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture reads a dot as a group separator, so a culture-sensitive float.Parse of
        // "2.5" gives 25; getting 0.8 and 2.5 shows the data is read culture-independently.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            StartToLobby();
            Assert.Equal(0.8f, TomInGameConfig.config.rollingDuration);
            new EtcConfigDataLoader().SetData("Key,Value\nMegaHeadStartDuration_Base,2.5");
            Assert.Equal(2.5f, EtcConfigManager.Instance.GetFloat("MegaHeadStartDuration_Base"));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }
}
