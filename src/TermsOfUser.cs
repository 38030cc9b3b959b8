/*
 * Terms screen that closes once both agreement toggles are on, then records the agreement and runs
 * the caller's callback. The back button opens an exit popup instead.
 */
using tangent.callerel.ui;
using UnityEngine;

public class TermsOfUser : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
{
	public ExitPopup m_ExitPopup;

	private bool isFirstAgreed;

	private bool isSecondAgreed;

	private System.Action m_CallBack;

	public void Open(System.Action callBack)
	{
		Debug.Log("TermsOfUser_Open=============");
		BackButtonHandler.Instance.Push(this);
		base.gameObject.SetActive(true);
		m_CallBack = callBack;
	}

	private void Close()
	{
		BackButtonHandler.Instance.Pop(this);
		base.gameObject.SetActive(false);
		// Set before the callback runs, so the callback already sees the agreement recorded.
		SharedData.Instance.isTermsOfUseAgreed = true;
		if (m_CallBack != null)
		{
			m_CallBack();
		}
	}

	public void OnClick_BackButton()
	{
		m_ExitPopup.Open();
	}

	public void OnClick_FirstAgree()
	{
		// Each click flips the flag, so clicking the same box twice clears it again.
		isFirstAgreed = !isFirstAgreed;
		if (isFirstAgreed && isSecondAgreed)
		{
			Close();
		}
	}

	public void OnClick_SecondAgree()
	{
		isSecondAgreed = !isSecondAgreed;
		if (isFirstAgreed && isSecondAgreed)
		{
			Close();
		}
	}
}
