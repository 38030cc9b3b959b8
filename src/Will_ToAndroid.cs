/*
 * Sends one-way notifications from Unity to the Android side: every public method goes through
 * CallActivity, which writes a debug log line and then calls the activity with no arguments.
 */
using UnityEngine;

/// <summary>
/// Tells the Android activity what the player is doing; each event calls the activity's method of
/// the same name.
/// </summary>
public static class Will_ToAndroid
{
    public static void Play()
    {
        CallActivity("Play");
    }

    public static void MoreGame()
    {
        CallActivity("MoreGame");
    }

    public static void Privacy()
    {
        CallActivity("Privacy");
    }

    public static void CharacterOpen()
    {
        CallActivity("CharacterOpen");
    }

    public static void Close()
    {
        CallActivity("Close");
    }

    public static void OpenTab()
    {
        CallActivity("OpenTab");
    }

    public static void Setting()
    {
        CallActivity("Setting");
    }

    public static void Pause()
    {
        CallActivity("Pause");
    }

    public static void Resume()
    {
        CallActivity("Resume");
    }

    public static void Home()
    {
        CallActivity("Home");
    }

    public static void GameOver()
    {
        CallActivity("GameOver");
    }

    private static void CallActivity(string strEvent)
    {
        // The log line shows each event in the device log before the activity is called.
        Debug.Log("Will_ToAndroid_" + strEvent + "=============");
        // The event string is used as the method name, so it must match a method on the activity.
        AndroidUtil.Activity.Call(strEvent);
    }
}
