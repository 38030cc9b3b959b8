using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Explains why the game needs the phone-state permission. Its OK button asks Android for the
/// permission and goes on to the Loading scene, whatever the player answers there.
/// </summary>
public class PermissionPopup : MonoBehaviour
{
    public enum OpenType
    {
        ASK,
    }

    const string READ_PHONE_STATE = "android.permission.READ_PHONE_STATE";

    private System.Action m_fnClose;

    //팝업 열기
    public void Open(OpenType eOpenType, System.Action fnClose)
    {
        Debug.Log("PermissionPopup_Open=============");
        m_fnClose = fnClose;
        gameObject.SetActive(true);
    }

    //팝업 닫기
    private void Close()
    {
        gameObject.SetActive(false);

        if (m_fnClose != null)
        {
            m_fnClose();
            m_fnClose = null;
        }
    }

    //확인 버튼 클릭
    public void OnClick_OK()
    {
        Debug.Log("PermissionPopup_OnClick_OK=============");
        AndroidPermissionsManager.RequestPermission(READ_PHONE_STATE);
        Close();

        SceneManager.LoadScene("Loading");
    }
}
