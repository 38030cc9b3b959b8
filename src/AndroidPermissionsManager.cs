using UnityEngine;

/// <summary>
/// Keeps the activity and permission-service handles in static fields.
/// </summary>
public class AndroidPermissionsManager
{
    private static AndroidJavaObject m_Activity;

    private static AndroidJavaObject m_PermissionService;

    private static AndroidJavaObject GetActivity()
    {
        if (m_Activity == null)
            m_Activity = AndroidUtil.Activity;
        return m_Activity;
    }

    /// <summary>
    /// Shows Android's permission dialog over the game; the answer is not waited for.
    /// </summary>
    public static void RequestPermission(string strPermission)
    {
        GetActivity().Call("requestPermissions", new string[] { strPermission }, 0);
    }

}
