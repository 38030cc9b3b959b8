/*
 * Holds inspector references to the popup components and exposes itself through the static
 * Instance, set in Awake, so other code can reach them; Awake also has CurtainCall register its
 * events.
 */
namespace tangent.callerel.ui.popup
{
    using System.Runtime.CompilerServices;
    using tangent.gamelib;
    using tangent.callerel.data;
    using tangent.callerel.item;
    using tangent.callerel.resource;
    using tangent.callerel.ui.lobby;
    using tangent.callerel.ui.lobby.store;
    using UnityEngine;
    using UnityEngine.UI;

    public class PopupManager : MonoBehaviour
    {
        public OpenMysteryBox i_objOpenMysteryBox;
        public AwardReward i_objAwardReward;
        public WeeklyEventReward i_objWeeklyEventReward;
        public Highscore i_objHighscore;
        public tangent.callerel.ui.lobby.store.Store i_objStore;
        public NotEnoughAsset i_objNotEnoughAsset;
        public ConnectBilling i_objConnectBilling;
        public CurtainCall i_objCurtainCall;
        public RankingRewardAni i_objWeeklyRankingReward;
        public LoadingIndicator i_objLoadingIndicator;
        public StorePopup i_objStorePopup;
        public ADRewardPopup i_objADRewardPopup;
        public static PopupManager Instance;

        private void Awake()
        {
            Instance = this;
            i_objCurtainCall.RegisterEvent();
        }

        public void DataClear()
        { 
            // Clears the static reference; Instance stays null until another PopupManager's Awake
            // runs.
            Instance = null;
        }

    }
}
