/*
 * Checks two rules on the shared LocalizationManager and CharacterNameManager singletons. A
 * category added twice keeps its phrases, and an empty category lists only a [Random] id that
 * resolves to no phrase. A language with no column in the character name data falls back to the
 * English names.
 */
using tangent.callerel.data;
using tangent.gamelib.localization;
using Xunit;

public class LocalizationTests : Fresh
{
    [Fact]
    public void ACategoryAddedAgainKeepsItsPhrasesAndAnEmptyOneHasNoRandomPhrase()
    {
        LocalizationManager manager = LocalizationManager.Instance;
        manager.AddLanguage("English");
        manager.SetLanguage("English");
        manager.AddCategory("UI");
        manager.AddTextPhrase("English", "UI", "OK", "Ok");
        // Adding UI a second time must not clear it; the lookup that follows proves the earlier
        // phrase survived.
        manager.AddCategory("UI");
        Assert.Equal("Ok", manager.GetPhrase("UI", "OK").Text);

        manager.AddCategory("TIP");
        Assert.Equal(new[] { "[Random]" }, manager.GetPhraseIdList("TIP"));
        Assert.Null(manager.GetPhrase("TIP", "[Random]"));
    }

    [Fact]
    public void CharacterNamesOfALanguageWithNoColumnFallBackToEnglish()
    {
        LocalizationManager.Instance.AddLanguage("Arabic");
        LocalizationManager.Instance.SetLanguage("Arabic");
        CharacterNameManager.Instance.SetData("CharacterID,English,ChineseSimplified\n0,Rocky,Luoqi");
        Assert.Equal("Rocky", CharacterNameManager.Instance.GetCharacterName(0));
    }
}
