/*
 * Gives static, cached access to the current Android activity through Unity's Java bridge.
 */
using UnityEngine;

public class AndroidUtil : MonoBehaviour
{
    private static AndroidJavaObject activity;
    public static AndroidJavaObject Activity
    {
        get
        {
            // The player's activity (UnityPlayer.currentActivity), fetched on first use.
            if (activity == null)
            {
                // The using block disposes only the class handle, while the activity reference
                // stays cached in the static field.
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                }
            }
            return activity;
        }
    }
}
