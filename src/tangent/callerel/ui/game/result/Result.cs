/*
 * Runs the end-of-run sequence as a chain of popup callbacks. Open registers the back button and
 * opens the mystery box popup. Closing it opens the weekly event reward. Closing that opens the
 * high-score popup only for a new top score. The chain ends in Open_Result, which shows the panel,
 * starts the score animation and may prompt for a review. Each navigation button calls Close,
 * which pops the back-button entry and releases the character model, before returning to the lobby
 * or starting a new run.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib.localization;
using tangent.callerel.ui.lobby;
using tangent.callerel.sound;
using tangent.callerel.item;
using tangent.callerel.data;
using tangent.callerel.ui.lobby.character_setting;
using tangent.callerel.ui.lobby.store;
using tangent.callerel.resource;
using tangent.callerel.ui.game;
using tangent.callerel.ui.popup;
using tangent.callerel.ui.lobby.mission;

namespace tangent.callerel.ui.game.result
{
	public class Result : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
	{
		public GameObject				i_objResultUI;
		public ResultCharacterModel		i_objResultCharacterModelUI;
		public Score					i_objScore;
		public Ranking					i_objRanking;
		public Image					i_imgAd;
		public Text						i_txtAdCount;
		public Text 					i_txtTitle;
		public Text						i_txtADS;
		public Text						i_txtPlay;


		/// <summary>
		/// CloseForce calls OnPreClose even when the model was never acquired; OnPreClose checks
		/// for null before releasing.
		/// </summary>
		public void Close()
		{
			Debug.Log("Result_Close=============");
			BackButtonHandler.Instance.Pop( this );
			CloseForce();
		}

		public void CloseForce()
		{
			Debug.Log("Result_CloseForce=============");
			i_objResultCharacterModelUI.OnPreClose();
			i_objResultUI.SetActive(false);
		}
		
		/// <summary>
		/// The result panel itself is not shown here; it is activated only at the end of the popup
		/// chain in Open_Result, while the ad texts and icons are filled at once.
		/// </summary>
		public void Open()
		{
			Debug.Log("Result_Open=============");
			BackButtonHandler.Instance.Push( this, false );

			Open_MysteryBox();

			SetAdUI();

			i_txtTitle.text = LocalizationManager.Instance.GetPhrase( "UI", "RESULT_TITLE" ).Text;
			i_txtPlay.text = LocalizationManager.Instance.GetPhrase( "UI", "RESULT_PLAY" ).Text;
		}

		private void Open_MysteryBox()
		{
			Debug.Log("Result_Open_MysteryBox=============");
			PopupManager.Instance.i_objOpenMysteryBox.Open( OnClose_OpenMysteryBox );
		}

		public void OnClose_OpenMysteryBox()
		{
			Debug.Log("Result_OnClose_OpenMysteryBox=============");
			bool bCompleteWeeklyEvent = GameDataManager.Instance.RunningData.IsCompleteWeeklyEvent;
			PopupManager.Instance.i_objWeeklyEventReward.Open( bCompleteWeeklyEvent
															, GameDataManager.Instance.RunningData.WeeklyEventWeekNumber
															, GameDataManager.Instance.RunningData.WeeklyEventRaiseCount
															, OnClose_WeeklyEventReward );
		}
		
		public void OnClose_WeeklyEventReward()
		{
			Debug.Log("Result_OnClose_WeeklyEventReward=============");
			// Without a new top score the high-score popup is skipped by calling its close handler
			// directly, so the chain reaches Open_Result either way.
			if( GameDataManager.Instance.NewTopScore )
			{
				PopupManager.Instance.i_objHighscore.Open( GameDataManager.Instance.ResultScore, OnClose_Highscore );
			}
			else
			{
				OnClose_Highscore();
			}
		}
		
		public void OnClose_Highscore()
		{
			Debug.Log("Result_OnClose_Highscore=============");
			Open_Result();
		}
		
		private void Open_Result()
		{
			Debug.Log("Result_Open_Result=============");
			i_objResultUI.SetActive(true);
			i_objScore.Init();
			CheckReviewPopup();
		}
		


		private void CheckReviewPopup()
		{
			Debug.Log("Result_CheckReviewPopup=============");
			// The prompt appears once: isReviewOpen is set before the popup opens, whatever the
			// answer. With a config value of 5 it appears on the first result at or after play
			// count 5.
			int iReviewOpenRoundOfGame = EtcConfigManager.Instance.GetInteger( "ReviewOpen_GamePlayCount" );

			if( false == SharedData.Instance.isReviewOpen
			&&  SharedData.Instance.gamePlayCount >= iReviewOpenRoundOfGame )
			{
				SharedData.Instance.isReviewOpen = true;

				ConfirmPopup.Instance.Open( string.Empty
															, LocalizationManager.Instance.GetPhrase( "UI", "NOTIFY_REVIEW" ).Text
															, (result) =>
															  {
															  	// Only OK opens the store listing; cancel does
															  	// nothing more.
															  	if( result == ConfirmPopup.RESULT.OK )
															  		Application.OpenURL("market://details?id=com.velrovo.puppy");
															  }, ConfirmPopup.BUTTON_TYPE.CANCEL_OK, false, false );
			}
		}


		public void OnClick_BackButton()
		{
			Debug.Log("Result_OnClick_BackButton=============");
			OnClick_Home();
		}

		public void OnClick_Home ()
		{
			Will_ToAndroid.Home();
			Debug.Log("Result_OnClick_Home=============");
			Close();
			GameUIManager.Instance.ReturnToLobby();
		}

		/// <summary>
		/// These handlers return to the lobby first and then open the given panel on top of it.
		/// </summary>
		public void OnClick_Me ( CharacterSetting me )
		{	
			Debug.Log("Result_OnClick_Me=============");
			Close();
			GameUIManager.Instance.ReturnToLobby();
			me.Open( false);
		}

		public void OnClick_Shop( Store store )
		{
			Debug.Log("Result_OnClick_Shop=============");
			Close();
			GameUIManager.Instance.ReturnToLobby();
			store.Open( false );
		}

		public void OnClick_Store( Store store )
		{
			Debug.Log("Result_OnClick_Store=============");
			Close();
			GameUIManager.Instance.ReturnToLobby();
			store.Open( 1, false );
		}

		public void OnClick_Play()
		{
			Debug.Log("Result_OnClick_Play=============");
			Close();
			UIManager.Instance.StartGame( true );
		}

		private const string configKey = "AdReward_Result";
		/// <summary>
		/// Holds the last split of the config string; SetAdUI and videoCallBack each re-read and
		/// overwrite it.
		/// </summary>
		private string[] configValues;

		private void SetAdUI()
		{
			Debug.Log("Result_SetAdUI=============");
			// The config string holds an item id name and a count separated by ':', e.g.
			// "COIN:100" shows the coin icon and "x100"; an unknown name makes Enum.Parse throw,
			// and a string with no ':' leaves no [1] entry.
			configValues = EtcConfigManager.Instance.GetString( configKey ).Split( ':' );
			
			i_imgAd.sprite = ItemDataManager.Instance.GetById( ( ITEM_PREDEFINED_ID ) System.Enum.Parse( typeof( ITEM_PREDEFINED_ID ), configValues[0] ) ).IconSprite;
			i_txtAdCount.text = string.Format( "x{0}", configValues[1] );
			i_txtADS.text = LocalizationManager.Instance.GetPhrase( "UI", "RESULT_ADS_TEXT" ).Text;
		}

		public void OnClick_AdRewardVideo()
		{
			Debug.Log("Result_OnClick_AdRewardVideo=============");
			// With nothing selected, ?. yields null and the line logs just the dashes.
			Debug.Log( UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject?.name + "---------------" );
			videoCallBack();
		}

		/// <summary>
		/// Grants the reward on every call: the item count is added to the inventory first, then
		/// the reward popup shows the same id and count. long.Parse throws if the count part is not
		/// a number.
		/// </summary>
		public void videoCallBack()
		{
			configValues = EtcConfigManager.Instance.GetString( configKey ).Split( ':' );
			ITEM_PREDEFINED_ID rewardItemID = ( ITEM_PREDEFINED_ID ) System.Enum.Parse( typeof( ITEM_PREDEFINED_ID ), configValues[0] );

			Inventory.Instance.AddItem( rewardItemID, long.Parse( configValues[1] ) );
			PopupManager.Instance.i_objADRewardPopup.Open( rewardItemID, long.Parse( configValues[1] ), null );
		}
	}
}
