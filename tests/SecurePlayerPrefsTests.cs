/*
 * Saves a value through SecurePlayerPrefs with a password and resets the engine. It then checks
 * that the value persists under a stored key other than the plain name, reads back only with its
 * password, gives the default for a missing key, and is gone after deletion.
 */
using tangent.gamelib.secure_player_prefs;
using UnityEngine;
using Xunit;

public class SecurePlayerPrefsTests : Fresh
{
    [Fact]
    public void SavedValueIsHiddenAndReadBackOnlyWithItsPassword()
    {
        SecurePlayerPrefs.SetString("Coin", "1200", "pw");
        PlayerPrefs.Save();
        Engine.Reset();

        Assert.True(SecurePlayerPrefs.HasKey("Coin"));
        Assert.False(PlayerPrefs.HasKey("Coin"));
        Assert.Equal("1200", SecurePlayerPrefs.GetString("Coin", "pw"));
        Assert.NotEqual("1200", SecurePlayerPrefs.GetString("Coin", "wrong"));
        Assert.Equal("none", SecurePlayerPrefs.GetString("Gem", "none", "pw"));

        SecurePlayerPrefs.DeleteKey("Coin");
        Assert.False(SecurePlayerPrefs.HasKey("Coin"));
        Assert.Equal(string.Empty, SecurePlayerPrefs.GetString("Coin", "pw"));
    }
}
