using UnityEngine;
using UnityEngine.UI;

using tangent.callerel.ui.popup;
using tangent.callerel.data;
using tangent.gamelib.localization;

namespace tangent.callerel.ui.game.pause
{
	/// <summary>
	/// On enable, shows the share of completed missions in the current set as a percentage, a gauge
	/// fill and an "x" reward count; a null set or a set of zero missions leaves 0% and, for a null
	/// set, x0.
	/// </summary>
	public class MissionGauge : MonoBehaviour
	{
		// 임무 달성 진행도를 표시 해 줍니다.
		public Text				i_txtRatio;
		public Image			i_imgGauge;
		public Text				i_txtReward;

		void OnEnable()
		{
			SetData();
		}
		
		void SetData()
		{
			float fRatio			= 0.0f;
			long lReward			= 0;

			MissionSet objMissionSet		= MissionManager.Instance.CurrentMissionSet;

			if( null != objMissionSet )
			{
				int iMissionCount	= objMissionSet.Count;
				int iMissionComplete= objMissionSet.CompleteCount;
				
				if( 0 != iMissionCount )
				{
					fRatio			= ( float )iMissionComplete / ( float )iMissionCount;
				}

				lReward				= objMissionSet.RewardResultCount;
			}

			string strRatio 		= LocalizationManager.Instance.GetPhrase( "UI", "MISSION_COMPLETE_RATIO" ).Text;
			// The localized phrase must contain {0}; 2 of 3 gives 66.67, which rounds to 67, and
			// Math.Round rounds exact halves to even, so 12.5 gives 12.
			strRatio				= string.Format( strRatio, (int)(System.Math.Round( fRatio * 100 )) );
			i_txtRatio.text			= strRatio;
			i_imgGauge.fillAmount	= fRatio;
			i_txtReward.text		= string.Format( "x{0}", lReward );
		}
	}
}
