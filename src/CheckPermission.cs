/*
 * When the scene starts, other platforms go straight to the "Loading" scene. On Android it opens
 * the permission popup in ASK mode with an empty callback and does not load the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckPermission : MonoBehaviour
{
    public PermissionPopup permissionPopup;
    const string READ_PHONE_STATE = "android.permission.READ_PHONE_STATE";

    void Start()
    {           
        CallPermission();
    }

    void CallPermission()
    {
        if (!CheckPermissionProcess(READ_PHONE_STATE))
        {
            permissionPopup.Open(PermissionPopup.OpenType.ASK, () => {
            });
            return;
        }
        LoadNextScene();
    }

    /// <summary>
    /// This returns true only when the platform is not Android.
    /// </summary>
    private bool CheckPermissionProcess(string permission)
    {
        if(Application.platform != RuntimePlatform.Android)
        {
            return true;
        }
        return false;
    }

    void LoadNextScene()
    {
        SceneManager.LoadScene("Loading");
    }
}
