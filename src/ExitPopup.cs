using UnityEngine;
using UnityEngine.UI;
using tangent.callerel.ui;
using tangent.gamelib.localization;

public class ExitPopup : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
{
    public Text i_txtTitle;
    public Text i_txtContents;
    public Text i_txtOK;
    public Text i_txtCancel;

    //팝업 열기
    public void Open()
    {
        Debug.Log("ExitPopup_Open=============");
        // Pushed before showing so the back key closes this popup. Close pops it again to keep the
        // stack balanced.
        BackButtonHandler.Instance.Push(this);
        gameObject.SetActive(true);

        //다국어 셋팅 적용
        i_txtTitle.text = LocalizationManager.Instance.GetPhrase("UI", "EXIT_TITLE").Text;
        i_txtContents.text = LocalizationManager.Instance.GetPhrase("UI", "EXIT_ASK").Text;
        i_txtOK.text = LocalizationManager.Instance.GetPhrase("UI", "BUTTON_CONFIRM").Text;
        i_txtCancel.text = LocalizationManager.Instance.GetPhrase("UI", "EXIT_CANCEL").Text;
    }

    //팝업 닫기
    private void Close()
    {
        BackButtonHandler.Instance.Pop(this);
        gameObject.SetActive(false);
    }

    //확인 버튼 클릭
    public void OnClick_OK()
    {
        Application.Quit();
    }

    //취소 버튼 클릭
    public void OnClick_Close()
    {
        Close();
    }

    //인터페이스 구현 함수들

    //BackButtonHandler에서 뒤로가기 시스템 버튼 클릭 시 호출되는 함수
    public void OnClick_BackButton()
    {
        Close();
    }
}
