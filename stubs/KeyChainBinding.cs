// Stand-in for the iOS keychain plug-in's KeyChainBinding, written from the calls in GameCenterManager.cs: the one entry is kept in memory for the life of the process.
public static class KeyChainBinding
{
    private static string s_Service = "";
    private static string s_Value = "";

    /// <summary>Stores the entry; the game passes value as "account|data".</summary>
    public static void SetKeyChainData(string service, string value)
    {
        s_Service = service ?? "";
        s_Value = value ?? "";
    }

    /// <summary>
    /// Reads the entry back, splitting the value at its first '|' into account and data. When nothing
    /// was stored, all three are empty strings (the game tests them with string.IsNullOrEmpty).
    /// </summary>
    public static void GetKeyChainData(out string service, out string account, out string data)
    {
        service = s_Service;
        int bar = s_Value.IndexOf('|');
        account = bar < 0 ? s_Value : s_Value.Substring(0, bar);
        data = bar < 0 ? "" : s_Value.Substring(bar + 1);
    }

    /// <summary>Stand-in only: forgets the stored entry (for the engine's reset between tests).</summary>
    public static void ResetStandIn()
    {
        s_Service = "";
        s_Value = "";
    }
}
