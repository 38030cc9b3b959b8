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
        return m_Activity;
    }

}
