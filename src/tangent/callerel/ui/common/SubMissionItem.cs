/*
 * One row of the mission list. SetData fills the description, the coin or ad skip button with its
 * price, the clear mark and the progress bar for a Mission. A purchase click asks
 * MissionManager.SkipMission to skip the stored mission, passing SetDataList as its callback.
 * After a success, or after a not-enough-asset popup closes, the owning SubMissionList re-fills
 * every row, so m_SubMissionList must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;


using tangent.callerel.sound;
using tangent.callerel.item;
using tangent.callerel.data;
using tangent.gamelib.util;
using tangent.callerel.ui.popup;
using tangent.gamelib.localization;


namespace tangent.callerel.ui.common
{
	public class SubMissionItem : MonoBehaviour
	{
		public SubMissionList				m_SubMissionList;
		public Text							i_txtDescription;
		// 코인으로 오늘의 임무를 건너 뛸 수 있습니다. 
		// 건너뛰기 : 150
		public GameObject					i_btnSkipCoin;
		public Text							i_txtSkipPrice;
		public GameObject					i_btnSkipAD;
		// 오늘 임무는 이미 완수 하였습니다.
		// 클리어
		public GameObject					i_objClear;
		public Image						i_imgProgressBar;
		public Text							i_txtProgress;

		public Text							i_txtSkipCoin;
		public Text							i_txtSkipAD;

		/// <summary>
		/// Set by SetData and read by SkipMission, so SetData must run before a purchase click.
		/// </summary>
		private Mission						m_SubMission;

		public void SetData( Mission objMission )
		{
			m_SubMission							= objMission;

			// A null mission is only logged; the next line reads from it, so it still throws.
			if( null == m_SubMission )
				TLog.Log( "SubMission is null" );

			string strTitle							= objMission.DisplayString;

			i_txtDescription.text					= strTitle;

			bool bMissionResult						= objMission.IsComplete;

			// The skip buttons are set only when the price text is assigned. For an unfinished
			// mission exactly one shows, the ad button for ADS skips and the coin button
			// otherwise, and both hide once complete; the single & on bools gives the same result
			// as &&.
			if( null != i_txtSkipPrice )
			{
				i_txtSkipPrice.text						= objMission.SkipPrice.ToString();
				bool isSkipAds							= objMission.eSkipType == Mission.SkipType.ADS;

				i_btnSkipAD.SetActive( !bMissionResult & isSkipAds );
				i_btnSkipCoin.SetActive( !bMissionResult && !isSkipAds );
			}

			i_objClear.SetActive( bMissionResult );
			
			if( null != i_imgProgressBar )
			{
				// Progress 3 of 4 gives 0.75, a fill of 0.75 and "75%"; the int cast truncates, so
				// 2 of 3 shows "66%".
				float fRatio							= ( float )objMission.ProgressCount / ( float )objMission.CompleteCount; 
				i_imgProgressBar.fillAmount				= fRatio;
				i_txtProgress.text						= string.Format( "{0}%", ( int )( fRatio * 100 ) );
			}

			if( null != i_txtSkipCoin )
			{
				i_txtSkipCoin.text						= LocalizationManager.Instance.GetPhrase( "UI", "QUEST_MISSIONS_SKIP" ).Text;
			}

			if( null != i_txtSkipAD )
			{
				i_txtSkipAD.text						= LocalizationManager.Instance.GetPhrase( "UI", "QUEST_MISSIONS_SKIP" ).Text;
			}
		}
		
		public void OnClick_Purchase()
		{
			SkipMission();
		}

		/// <summary>
		/// Results other than the three handled cases do nothing. For both shortage cases the skip
		/// type's value is cast straight to an item id for the popup, and the list is refreshed
		/// when the popup closes, whatever result it returns.
		/// </summary>
		private void SkipMission()
		{
			BUY_RESULT_TYPE eBuyResult	= MissionManager.Instance.SkipMission( m_SubMission, SetDataList );

			switch( eBuyResult )
			{
				case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_COIN:
				{
					Debug.LogWarning( "Not enough coin" );

					PopupManager.Instance.i_objNotEnoughAsset.Open( ( ITEM_PREDEFINED_ID )m_SubMission.eSkipType, m_SubMission.SkipPrice, 
						( NotEnoughAsset.RESULT result ) =>
						{
							SetDataList();
						} );
				}

				break;

				case BUY_RESULT_TYPE.SUCCESS:
				{
					Debug.LogWarning( "Success to purchase skip" );
					SetDataList();
				}

				break;

				case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_KEY:
				{
					Debug.LogWarning( "Not enough key" );

					PopupManager.Instance.i_objNotEnoughAsset.Open( ( ITEM_PREDEFINED_ID )m_SubMission.eSkipType, m_SubMission.SkipPrice, 
						( NotEnoughAsset.RESULT result ) =>
						{
							SetDataList();
						} );
				}
				break;
			}
		}

		/// <summary>
		/// Refreshes through the owning list, which re-fills every row from the current mission
		/// set.
		/// </summary>
		void SetDataList()
		{
			m_SubMissionList.SetData();
		}
	}
}
