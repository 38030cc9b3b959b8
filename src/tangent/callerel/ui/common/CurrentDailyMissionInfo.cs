/*
 * Shows the current daily mission: the mission word with its obtained leading letters coloured, a
 * label with the time left, and the reward icon and count. Awake and OnDestroy attach and detach a
 * handler on the static OnChangeDailyMission event that refreshes all three parts. OnEnable
 * refreshes the word and reward, and Update rebuilds the time text every frame so the clock ticks.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.callerel.item;
using tangent.callerel.data;
using tangent.gamelib.localization;

namespace tangent.callerel.ui.common
{
	public class CurrentDailyMissionInfo : MonoBehaviour
	{
		// 일일 임무 : "MISSION"
		public Text							i_txtMissionWord;
		// 남은 시간 : 1:00:00
		public Text							i_txtDescription;
		// 보상 아이콘 : 물감
		public Image						i_imgRewardIcon;
		// 보상 갯수 : 1
		public Text							i_txtRewardCount;

		/// <summary>
		/// Holds the time suffix from the latest frame; it is rebuilt on every UpdateUI_Description
		/// call.
		/// </summary>
		private string							m_strRemainTime;

		private void Awake()
		{
			DailyMissionDataManager.OnChangeDailyMission		+= OnChangeDailyMission;
		}
		
		private void OnDestroy()
		{
			DailyMissionDataManager.OnChangeDailyMission		-= OnChangeDailyMission;
		}

		public void OnChangeDailyMission()
		{
			UpdateUI_MissionWord();
			UpdateUI_Description();
			UpdateUI_Reward();
		}
		
		void OnEnable()
		{
			UpdateUI_MissionWord();
			UpdateUI_Reward();
		}

		void Update()
		{
			UpdateUI_Description();
		}

		/// <summary>
		/// The first ObtainLetterCount characters are wrapped in a rich-text colour tag and the
		/// rest stay plain, e.g. "MISSION" with 3 letters gives
		/// "&lt;color=#FFD800&gt;MIS&lt;/color&gt;SION"; Substring throws if the count is negative
		/// or longer than the word.
		/// </summary>
		void UpdateUI_MissionWord()
		{
			string strMissionWord						= DailyMissionDataManager.Instance.CurrentMissionWord;
			int iObtainLetter	= DailyMissionDataManager.Instance.ObtainLetterCount;

			string sText										= string.Format( "<color=#FFD800>{0}</color>{1}", 
																				strMissionWord.Substring( 0, iObtainLetter ),
																				strMissionWord.Substring( iObtainLetter ) );

			i_txtMissionWord.text								= sText;
		}
		
		void UpdateUI_Description()
		{
			string strDescription								= string.Empty;

			// A completed mission shows the time-to-next label, otherwise the remaining-time
			// label; both are followed by the same clock.
			if( DailyMissionDataManager.Instance.CurrentMissionSuccess )
			{
				strDescription									= LocalizationManager.Instance.GetPhrase( "UI", "DAILY_MISSION_TIME_TO_NEXT" ).Text;
			}
			else
			{
				strDescription									= LocalizationManager.Instance.GetPhrase( "UI", "DAILY_MISSION_REMAIN_TIME" ).Text;
			}
			
			System.TimeSpan objRemain							= DailyMissionDataManager.Instance.TimeSpanToExpire();
			
			// Only the Hours, Minutes and Seconds components are used, so whole days are dropped:
			// 1 day 2 h 3 min 4 s shows " : 02:03:04".
			m_strRemainTime										= string.Format( " : {0:00}:{1:00}:{2:00}", objRemain.Hours, objRemain.Minutes, objRemain.Seconds );
			
			strDescription										+= m_strRemainTime;
			
			i_txtDescription.text								= strDescription;
		}
		
		void UpdateUI_Reward() 
		{

			DailyMissionRewardData objRewardData						= DailyMissionDataManager.Instance.CurrentRewardData;
			
			if( null != i_imgRewardIcon )
			{
				// The reward id string is matched by name to an ITEM_PREDEFINED_ID member;
				// Enum.Parse throws if no member has that name.
				i_imgRewardIcon.sprite					= ItemDataManager.Instance.GetById( ( ITEM_PREDEFINED_ID )System.Enum.Parse( typeof( ITEM_PREDEFINED_ID ), objRewardData.RewardItemID ) ).IconSprite;
			}
			
			if( null != i_txtRewardCount )
			{
				// Count 1 shows as "x1".
				i_txtRewardCount.text									= "x" + objRewardData.RewardItemCount.ToString();
			}
		}
	}
}
