using UnityEngine;

public class AndroidUtil : MonoBehaviour
{
    private static AndroidJavaObject activity;
    /// <summary>
    /// Exposes the static activity handle to other classes, read-only.
    /// </summary>
    public static AndroidJavaObject Activity{ get{ return activity; } }
}
