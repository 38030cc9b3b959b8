/*
 * Opens the pause panel when GameUIManager raises OnPauseRunning and registers with
 * BackButtonHandler, so the back button acts as resume. Home and Resume call Close, which pops
 * that registration and hides the panel, before handing off to GameUIManager. CloseForce only
 * hides the panel and leaves the back-button entry in place.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib.localization;
using tangent.callerel.sound;
using tangent.callerel.data;

namespace tangent.callerel.ui.game.pause
{
	public class Pause : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
	{
		public GameObject					i_objPauseUI;
		public Text							i_txtTitle;
		public Text							i_txtResume;

		void Awake()
		{
			GameUIManager.OnPauseRunning 	+= OnPauseRunning;
			// Texts are set once in Awake, so they keep the language active at that moment.
			i_txtTitle.text = LocalizationManager.Instance.GetPhrase( "UI", "QUEST_DAILY_QUEST" ).Text;
			i_txtResume.text = LocalizationManager.Instance.GetPhrase( "UI", "PAUSE_RESUME" ).Text;
		}

		public void OnPauseRunning()
		{
			Open();
		}
		
		public void OnClick_Home()
		{
			Close();
			GameUIManager.Instance.ReturnToLobby();
		}

		public void OnClick_Resume()
		{
			Close();
			GameUIManager.Instance.OnClick_Resume();
		}

		public void OnClick_BackButton()
		{
			OnClick_Resume();
		}

		void Open()
		{
			Debug.Log( "Pause_Open=============" );
			BackButtonHandler.Instance.Push( this, false );
			i_objPauseUI.SetActive( true );
		}

		public void Close()
		{
			BackButtonHandler.Instance.Pop( this );
			CloseForce();
		}

		public void CloseForce()
		{
			i_objPauseUI.SetActive( false );
		}
	}
}
