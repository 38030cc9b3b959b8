/*
 * Fills one ranking row, with the score grouped by the current culture, e.g. 1234567 as
 * "1,234,567" under en-US.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.callerel.data;

namespace tangent.callerel.ui.common
{
	public class TopRankingItem : MonoBehaviour
	{
		public Text i_txtRank;
		public Text i_txtCharacter;
		public Text i_txtScore;

		public void SetData( int nRank, string strCharacter, int nScore )
		{
			i_txtRank.text = nRank.ToString();
			i_txtCharacter.text = strCharacter;
			i_txtScore.text = string.Format( "{0:N0}", nScore );
		}
	}
}
