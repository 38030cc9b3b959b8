/*
 * Plays a three-second digit countdown before a run resumes. StartResumeCountDown shows the
 * object, starts the coroutine and raises the static OnStartCountdown. When GameUIManager raises
 * OnPauseRunning, m_bContinue is cleared, so the loop ends on its next step and the object closes
 * without raising OnFinishCountdown. OnFinishCountdown fires only when the full time elapses
 * uninterrupted.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using tangent.callerel;
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.gamelib.util;

namespace tangent.callerel.ui.game.countdown
{
	public class Countdown : MonoBehaviour
	{
		public Sprite[]						i_asprDigit;
		public Image						i_imgRemainTime;

		/// <summary>
		/// Set by StartResumeCountDown and cleared by Stop; it both ends the loop early and blocks
		/// the finish event.
		/// </summary>
		private bool						m_bContinue;

		private const float					RESUME_COUNTDOWN_TARGET_TIME	= 3.0f;

		public delegate void				ON_FINISH_COUNTDOWN();
		public static event ON_FINISH_COUNTDOWN							OnFinishCountdown;

		public delegate void				ON_START_COUNTDOWN();
		public static event ON_START_COUNTDOWN							OnStartCountdown;

		private void Awake()
		{
			Debug.Log( "Countdown_Awake============" );
			GameUIManager.OnPauseRunning		+= OnPauseRunning;
		}

		public void OnPauseRunning()
		{
			Debug.Log( "Countdown_OnPauseRunning============" );
			Stop();
		}

		public void Close()
		{
			Debug.Log( "Countdown_Close============" );
			this.gameObject.SetActive( false );
		}

		private void Stop()
		{
			Debug.Log( "Countdown_Stop============" );
			m_bContinue						= false;
		}

		public void StartResumeCountDown()
		{
			Debug.Log( "Countdown_StartResumeCountDown============" );
			this.gameObject.SetActive( true );
			m_bContinue						= true;

			// StartCoroutine runs the coroutine up to its first yield, so the first digit is
			// already shown before OnStartCountdown listeners run.
			StartCoroutine( PlayResumeCountDown() );

			if( null != OnStartCountdown )
				OnStartCountdown();
		}

		IEnumerator PlayResumeCountDown()
		{
			Debug.Log( "Countdown_PlayResumeCountDown============" );
			float							fRemainTime		= RESUME_COUNTDOWN_TARGET_TIME;

			int iImageIndex;
			while( 0 < fRemainTime && m_bContinue )
			{
				// Ceil maps the time left to a digit: 3.0 and 2.4 give 3, so sprite [2], and 0.3
				// gives 1, so sprite [0]; the array needs at least three sprites, with index 0 for
				// the last second.
				iImageIndex				= ( int )Mathf.Ceil( fRemainTime );
				i_imgRemainTime.sprite	= i_asprDigit[ iImageIndex - 1 ];

				// Unscaled time keeps the countdown moving even when Time.timeScale is 0.
				fRemainTime				-= Time.unscaledDeltaTime;
				
				yield return null;
			}

			Close();
			if( m_bContinue && null != OnFinishCountdown )
				OnFinishCountdown();
		}
	}
}
