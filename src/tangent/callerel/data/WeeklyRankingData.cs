/*
 * One ranking entry with character ID, name and score, built either from typed values or from the
 * string fields of WeeklyRankingDataFromJson.
 */
using UnityEngine;


namespace tangent.callerel.data
{
	public class WeeklyRankingData
	{
		private int m_nCharacterID;
		private string m_strName;
		private long m_lScore;

		public WeeklyRankingData( int nCharacterID, string strName, long lScore )
		{
			m_nCharacterID = nCharacterID;
			m_strName = strName;
			m_lScore = lScore;
		}

		public WeeklyRankingData( WeeklyRankingDataFromJson objDataFromJson )
		{
			// int.Parse and long.Parse throw on null or non-numeric text, so a bad entry fails
			// construction.
			m_nCharacterID = int.Parse( objDataFromJson.CharacterID );
			m_strName = objDataFromJson.Name;
			m_lScore = long.Parse( objDataFromJson.Score );
		}


		public int CharacterID
		{
			get{ return m_nCharacterID; }
		}

		public string Name
		{
			get{ return m_strName; }
		}

		public long Score
		{
			get{ return m_lScore; }
		}
	}
}
