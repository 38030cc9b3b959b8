/*
 * Shows the run's score and then counts coins up from 0 to the run's coin total over
 * i_fCoinScoreTime seconds, after a wait of i_fWaitBeforeAddCoinScore, adding the coin score onto
 * the base score as it goes. Init must run for each result to load the run data. A run with no
 * coins shows the score with 0 coins and no animation. The counting sound is stopped when the
 * lobby main screen shows or a new run starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using tangent.callerel.data;
using tangent.callerel.ui.lobby;
using tangent.callerel.sound;

namespace tangent.callerel.ui.game.result
{
	public class Score : MonoBehaviour
	{
		public Text							i_txtScore;
		public Text							i_txtCoin;

		public float						i_fWaitBeforeAddCoinScore		= 1.0f;
		public float						i_fCoinScoreTime				= 2.0f;
		
		private long						m_lScore;
		private long						m_lCoin;
		private long						m_lCoinScore;
		/// <summary>
		/// ScoreMultiplier_Base, used as the score each counted coin adds during the animation.
		/// </summary>
		private long						m_lScorePerCoin;

		private bool						m_bPlay							= false;

		public void Init()
		{
			m_bPlay = false;
			m_lScore										= GameDataManager.Instance.RunningData.Score;
			m_lCoin											= GameDataManager.Instance.RunningData.Coin;
			m_lCoinScore									= GameDataManager.Instance.RunningData.CoinScore;
			m_lScorePerCoin									= GameDataManager.Instance.RunningData.ScoreMultiplier_Base;

			SetScore( GameDataManager.Instance.RunningData.Score );
			SetCoin( 0 );

			if( m_lCoin > 0 )
			{
				StartCoroutine( AddCoinScore() );
				m_bPlay = true;
			}

			// Init runs for every result, so each handler is removed before it is added and is
			// held once.
			LobbyUIManager.Event_OnLobbyMainShow			-= StopEffect;
			LobbyUIManager.Event_OnLobbyMainShow			+= StopEffect;
			GameUIManager.OnStartRunning					-= StopEffect;
			GameUIManager.OnStartRunning					+= StopEffect;
		}

		private void StopEffect()
		{
			SoundManager.Instance.StopEffect( SoundManager.EFFECT.ScoreCounting );
		}

		IEnumerator AddCoinScore()
		{
			yield return new WaitForSeconds( i_fWaitBeforeAddCoinScore );

			SoundManager.Instance.PlayEffect( SoundManager.EFFECT.ScoreCounting );
			
			long lScore							= 0;
			double dCoin						= 0;
			double dScore						= 0;

			while( m_bPlay )
			{
				// Each frame adds a share of the total in proportion to the scaled frame time,
				// e.g. 100 coins over 2 s at 0.02 s per frame add 1 coin per frame, finishing in
				// about 100 frames.
				dCoin						+= ( m_lCoin * Time.deltaTime / i_fCoinScoreTime );

				// On overshoot, the coins clamp to the total and the score snaps to m_lCoinScore,
				// so the last frame shows the run's exact values before the loop stops.
				if( dCoin > m_lCoin )
				{
					dCoin					= m_lCoin;
					dScore					= m_lCoinScore;
					m_bPlay					= false;
				}
				else
				{
					// E.g. 40 coins at 10 per coin give 400, capped below at m_lCoinScore.
					dScore					= dCoin * m_lScorePerCoin;
				}

				if( dScore > m_lCoinScore )
				{
					dScore					= m_lCoinScore;
				}

				// The displayed score is the base score plus the coin score, with the fraction
				// truncated.
				lScore						= m_lScore + ( long )dScore;
				SetScore( lScore );

				SetCoin( ( long )dCoin );
				
				yield return null;
			}
		}

		void SetScore( long lScore )
		{
			string strScore		= string.Format( "{0:N0}", lScore );
			
			i_txtScore.text		= strScore;
		}
		
		void SetCoin( long lCoin )
		{
			string strCoin		= string.Format( "{0:N0}", lCoin );

			i_txtCoin.text		= strCoin;
		}
	}

}
