// The scenes the game loads, as the Unity player would load them from its scene files: each builder creates the scene's
// root objects and the components on them; serialized references left empty get blank placeholders (see stubs/).
using UnityEngine;

public static class Scenes
{
    public const string First = "CheckPermission";

    public static void Register()
    {
        Engine.RegisterScene("CheckPermission", BuildCheckPermission);
        Engine.RegisterScene("Loading", BuildLoading);
        Engine.RegisterScene("Main", BuildMain);
        Engine.RegisterScene("Restart", BuildRestart);
    }

    static void BuildCheckPermission()
    {
        new GameObject("CheckPermission").AddComponent<CheckPermission>();
    }

    static void BuildLoading()
    {
    }

    static void BuildMain()
    {
    }

    static void BuildRestart()
    {
    }
}
