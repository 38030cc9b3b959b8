/*
 * Buys through the store tabs, the lobby popups and the in-run shop, and checks the inventory, the
 * saved PlayerPrefs and each row's display after every purchase. Most purchases go through
 * WatchAndBuy, which expects the Android shop video call and then sends Reward to the
 * InGameTimeManager object to complete the sale. Restart and StartupTests.StartAgain start the
 * game again on the same saved folder to show what was bought was saved. Further tests cover the
 * shortfall offer, bundles and mystery boxes, upgrade levels, free coin links, in-app purchases
 * with and without a network, and box weights.
 */
using System;
using System.Linq;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.callerel.ui.game;
using tangent.callerel.ui.lobby;
using tangent.callerel.ui.lobby.store;
using tangent.callerel.ui.popup;
using tangent.gamelib.localization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests : Fresh
{
    /// <summary>
    /// The Android call a purchase must make; both WatchAndBuy and the shortfall offer test look
    /// for it.
    /// </summary>
    const string ShowVideo = "com.unity3d.player.UnityPlayer.currentActivity.ShowVideo(Shop)";

    /// <summary>Taps the lobby's store button and shows the given tab (0 assets, 1 boosters, 2 upgrades, 3 free coins).</summary>
    static Store OpenStore(int tab)
    {
        // The lobby button is found by GameObject name and clicked, so its own handler opens the
        // store.
        GameObject.Find("Button_Store").GetComponent<Button>().Click();
        Store store = PopupManager.Instance.i_objStore;
        // The store is expected to open on tab 0, so only the other tabs are opened explicitly.
        if (tab > 0) store.OpenTab(tab);
        return store;
    }

    /// <summary>The shown row (not the hidden source row) of the product under the given object.</summary>
    static T Row<T>(Component under, int product) where T : ProductItem
    {
        // Inactive children are searched too, then the active row with the product is chosen,
        // since the same product can sit in a hidden source row and in more than one tab.
        return under.GetComponentsInChildren<T>(true).First(r => r.gameObject.activeSelf && r.m_objProductData != null && r.m_objProductData.ID == product);
    }

    /// <summary>Clicks a row and plays the shop video to its end, as the Android activity does: it sends Reward back.</summary>
    static void WatchAndBuy(ProductItem row)
    {
        // Cleared so only the calls made by this click are checked.
        Engine.AndroidCalls.Clear();
        row.OnClick_Purchase();
        Assert.Contains(ShowVideo, Engine.AndroidCalls);
        // Reward is delivered with SendMessage to the object, as the activity's message would be,
        // and that completes the sale.
        InGameTimeManager.Instance.gameObject.SendMessage("Reward");
    }

    static long Count(ITEM_PREDEFINED_ID id) { return Inventory.Instance.GetItemCount(id); }

    static string Phrase(string id) { return LocalizationManager.Instance.GetPhrase("UI", id).Text; }

    /// <summary>Quits and starts the game again on the same saved values.</summary>
    static void Restart()
    {
        // Quit runs first so quit-time saving happens, then the game starts fresh on the same
        // folder.
        Application.Quit();
        StartupTests.StartAgain();
    }

    [Fact]
    public void StoreTabRowsChargeGrantSaveAndRefresh()
    {
        StartupTests.StartToLobby();
        Store store = OpenStore(0);
        // Ten peanuts pay for row 100: after the video the saved Key is 0 and 1000 coins are
        // saved.
        Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.PEANUT, 10);
        WatchAndBuy(Row<StoreProductItem>(store, 100));
        Assert.Equal("0", PlayerPrefs.GetString("Key"));
        Assert.Equal("1000", PlayerPrefs.GetString("Coin"));

        store.OpenTab(1);
        SingleUseProductItem ride = Row<SingleUseProductItem>(store, 200);
        WatchAndBuy(ride);
        // Row 200 costs 500 of those coins and saves one ride; the row then shows its remaining
        // count through the localized format.
        Assert.Equal("500", PlayerPrefs.GetString("Coin"));
        Assert.Equal("1", PlayerPrefs.GetString("Ride"));
        Assert.Equal(string.Format(Phrase("SHOP_ITEM_DESCRIPTION_REMAIN_COUNT"), 1), ride.i_txtState.text);

        // the toy row buys its own toy (free) and equips it, not the ride clicked before
        DogtoyProductItem toy = Row<DogtoyProductItem>(store, 300);
        long bones = Count(ITEM_PREDEFINED_ID.DT_BONE1);
        // The toy purchase must act on its own product: one more bone, the ride count unchanged at
        // 1, and the toy equipped, with equip shown and buy hidden.
        toy.OnClick_Purchase();
        Assert.Equal(bones + 1, Count(ITEM_PREDEFINED_ID.DT_BONE1));
        Assert.Equal(1, Count(ITEM_PREDEFINED_ID.T_USE_RIDE));
        Assert.Equal("28", PlayerPrefs.GetString("EquipBoneID"));
        Assert.True(toy.i_btnEquip.activeSelf);
        Assert.False(toy.i_btnBuy.activeSelf);

        // The upgrade row for product 400 is taken from tab window 1.
        UpgradeProductItem upgrade = Row<UpgradeProductItem>(store.i_listTabWindow[1], 400);
        upgrade.OnClick_Purchase();
        Assert.Equal("0", PlayerPrefs.GetString("Coin"));
        Assert.Equal("1", PlayerPrefs.GetString("UpgradeObtain2X"));
        // After one level is bought the row moves on to product 401, shows its price of 1000 and
        // one filled gauge cell, and the last 500 coins are gone.
        Assert.Equal(401, upgrade.m_objProductData.ID);
        Assert.Equal("1000", upgrade.i_txtPrice.text);
        Assert.Equal(1, upgrade.i_tfmGageHolder.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PopupAndRunningShopsSellKeysCoinsRidesAndBoosts()
    {
        StartupTests.StartToLobby();
        PopupManager popups = PopupManager.Instance;
        StorePopup keys = popups.i_objStorePopup;
        keys.Open();
        // Key pack 124 in the keys popup saves 550 keys.
        WatchAndBuy(Row<StoreProductItem>(keys, 124));
        Assert.Equal("550", PlayerPrefs.GetString("Key"));

        AssetStore assets = popups.GetComponentInChildren<AssetStore>(true);
        assets.Open();
        // Row 101 spends 45 of those keys (550 to 505) and saves 5500 coins.
        WatchAndBuy(Row<StoreProductItem>(assets, 101));
        Assert.Equal("505", PlayerPrefs.GetString("Key"));
        Assert.Equal("5500", PlayerPrefs.GetString("Coin"));

        VehiclePopup rides = popups.GetComponentInChildren<VehiclePopup>(true);
        rides.Open();
        Assert.Equal("0", rides.i_txtCount.text);
        // The ride popup is itself the purchasing row, and its count text goes from 0 to 1.
        WatchAndBuy(rides);
        Assert.Equal("1", rides.i_txtCount.text);
        Assert.Equal("1", PlayerPrefs.GetString("Ride"));

        // The in-run shop is found under the game UI, inactive children included, and opened from
        // the lobby.
        RunningStore running = UnityEngine.Object.FindObjectOfType<tangent.callerel.ui.game.GameUIManager>().GetComponentInChildren<RunningStore>(true);
        running.Open();
        WatchAndBuy(Row<SingleUseProductItem>(running, 201));
        Assert.Equal("1", PlayerPrefs.GetString("MegaHeadStart"));
        // Booster 201 costs 1500 of the 5500 coins and saves one head start.
        Assert.Equal("4000", PlayerPrefs.GetString("Coin"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ABoosterBoughtInARunIsKeptWhenThePausedGameIsEnded()
    {
        StartupTests.StartToLobby();
        Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, 1000);
        LobbyUIManager.Instance.OnClick_StartGame();
        Engine.Step();
        RunningStore running = GameUIManager.Instance.GetComponentInChildren<RunningStore>(true);
        running.Open();
        // The booster is bought during the run, from the in-run shop.
        WatchAndBuy(Row<SingleUseProductItem>(running, 201));
        long coins = Count(ITEM_PREDEFINED_ID.COIN);

        // A background pause followed by a start without quit, as when the system ends a paused
        // app; both the booster and the coin balance after the purchase must be kept.
        Engine.SendToAll("OnApplicationPause", true);
        StartupTests.StartAgain();
        Assert.Equal(1, Count(ITEM_PREDEFINED_ID.T_MEGA_HEAD_START));
        Assert.Equal(coins, Count(ITEM_PREDEFINED_ID.COIN));
    }

    [Fact]
    public void BundleAddsEachItemWithItsBonusAndItsMysteryBoxOpens()
    {
        StartupTests.StartToLobby();
        Store store = OpenStore(0);
        Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.PEANUT, 50);
        EventProductItem bundle = Row<EventProductItem>(store, 1000001);
        // The bundle shows its item counts 3, 5 and 1 and the time it has left.
        Assert.Equal(new[] { "3", "5", "1" }, bundle.i_listPackageItem.Select(p => p.i_txtCount.text));
        Assert.Equal("2D 23H", bundle.i_txtTime.text);
        WatchAndBuy(bundle);
        // The 50 peanuts pay for it exactly; the saved booster and ride counts and the box in the
        // inventory show each item added with its bonus.
        Assert.Equal(0, Count(ITEM_PREDEFINED_ID.PEANUT));
        Assert.Equal("3", PlayerPrefs.GetString("MegaHeadStart"));
        Assert.Equal("5", PlayerPrefs.GetString("Ride"));
        Assert.Equal(1, Count(ITEM_PREDEFINED_ID.MYSTERY_BOX));
        Assert.Contains("24", PlayerPrefs.GetString("ItemList"));
        // The bought event id is saved with a trailing comma, and the bundle row hides once
        // bought.
        Assert.Equal("1000001,", PlayerPrefs.GetString("EventProduct"));
        Assert.False(bundle.gameObject.activeSelf);

        // the box the bundle queued opens as from the result screen: tap to open, tap to continue
        ITEM_PREDEFINED_ID[] table = { ITEM_PREDEFINED_ID.COIN, ITEM_PREDEFINED_ID.PEANUT, ITEM_PREDEFINED_ID.T_MEGA_HEAD_START,
            ITEM_PREDEFINED_ID.T_2X_OBTAIN_START, ITEM_PREDEFINED_ID.T_USE_RIDE };
        // Counts, before opening, of every item the box can give; exactly one of them must rise.
        long[] before = table.Select(Count).ToArray();
        OpenMysteryBox box = PopupManager.Instance.i_objOpenMysteryBox;
        bool closed = false;
        // The callback only records that the box closed.
        box.Open(() => closed = true);
        Engine.Run(3);
        box.OnClick_Tap();
        Engine.Run(3);
        Assert.True(box.i_objReward.activeSelf);
        // Single fails unless exactly one item rose, so the box gave one reward; the popup's name
        // and amount must match it.
        int won = Enumerable.Range(0, table.Length).Single(i => Count(table[i]) > before[i]);
        Assert.Equal(ItemDataManager.Instance.GetById(table[won]).DisplayString, box.i_txtRewardName.text);
        Assert.Equal("x " + (Count(table[won]) - before[won]), box.i_txtRewardCount.text);
        box.OnClick_Tap();
        Assert.True(closed);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FreeCoinRowPaysOnceAndOpensItsLink()
    {
        StartupTests.StartToLobby();
        Store store = OpenStore(3);
        // Only active rows are collected, so a row hidden after payment drops out of later lists.
        EarnCoinItem[] rows = store.GetComponentsInChildren<EarnCoinItem>().ToArray();
        Assert.Equal(new[] { "Follow us", "Watch the trailer" }, rows.Select(r => r.i_txtTitle.text));
        rows[0].OnClick();
        // One frame lets the grant and the link take place.
        Engine.Run(1);
        Assert.Equal("500", PlayerPrefs.GetString("Coin"));
        Assert.Equal("follow_page", PlayerPrefs.GetString("EarnCoinAlreadyGetIDList"));
        Assert.Equal(new[] { "https://example.com/follow" }, Engine.OpenedUrls);
        Assert.Single(store.GetComponentsInChildren<EarnCoinItem>());

        Restart();
        store = OpenStore(3);
        // After the restart the paid row is still gone and the 500 coins are kept, so both the
        // paid id list and the coins were saved.
        Assert.Equal(new[] { "Watch the trailer" }, store.GetComponentsInChildren<EarnCoinItem>().Select(r => r.i_txtTitle.text));
        Assert.Equal(500, Count(ITEM_PREDEFINED_ID.COIN));
    }

    [Fact]
    public void InAppPurchaseIsJoinedToTheStoreAndAnswersUnpaid()
    {
        // A reachable network lets the in-app store start and register its products.
        Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        StartupTests.StartToLobby();
        DoubleCoinPopup popup = PopupManager.Instance.GetComponentInChildren<DoubleCoinPopup>(true);
        popup.Open();
        EventProductItem row = popup.i_objEventProductItem;
        Assert.Equal("$0.01", row.i_txtPrice.text);   // the store's price: the products were registered
        WatchAndBuy(row);
        // The purchase ends unpaid: a cancel warning is logged, no item or coins are granted, and
        // no event product is recorded.
        Assert.Contains("Warning: Cancel billing", Engine.Logs);
        Assert.Equal(0, Count(ITEM_PREDEFINED_ID.COIN_2X_OBTAIN));
        Assert.Equal(0, Count(ITEM_PREDEFINED_ID.COIN));
        Assert.Equal("", PlayerPrefs.GetString("EventProduct"));

        // A refund request shows the refund-fail notice without bringing up the billing connection
        // popup.
        LobbyUIManager.Instance.i_objSetting.OnClick_Refund();
        Assert.False(PopupManager.Instance.i_objConnectBilling.gameObject.activeSelf);
        Assert.Equal(Phrase("NOTIFY_REFUND_FAIL"), ConfirmPopup.Instance.i_txtContents.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void InventoryIsKeptAcrossStarts()
    {
        StartupTests.StartToLobby();
        Store store = OpenStore(1);
        Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, 10000);
        WatchAndBuy(Row<SingleUseProductItem>(store, 202));
        Row<DogtoyProductItem>(store, 300).OnClick_Purchase();
        // Ride 1 and costume 1 of character 0 are bought directly through the product manager.
        Assert.Equal(BUY_RESULT_TYPE.SUCCESS, ProductDataManager.Instance.BuyVehicle(1, 0));
        Assert.Equal(BUY_RESULT_TYPE.SUCCESS, ProductDataManager.Instance.BuyCostume(0, 1));
        long bones = Count(ITEM_PREDEFINED_ID.DT_BONE1);

        Restart();
        // From 10000 coins 9500 were spent, and after the restart the 500 coins, the booster, the
        // bones, the ride, the costume and the equipped toy must all remain.
        Assert.Equal(500, Count(ITEM_PREDEFINED_ID.COIN));
        Assert.Equal(1, Count(ITEM_PREDEFINED_ID.T_2X_OBTAIN_START));
        Assert.Equal(bones, Count(ITEM_PREDEFINED_ID.DT_BONE1));
        Assert.True(VehicleInventory.Instance.HasVehicle(1));
        Assert.True(CharacterInventory.Instance.HasCostume(0, 1));
        Assert.Equal((int)ITEM_PREDEFINED_ID.DT_BONE1, MyInfo.Instance.CurrentDogtoyID);
    }

    [Fact]
    public void ShortfallBuysNothingAndOffersTheSmallestPackThatCovers()
    {
        StartupTests.StartToLobby();
        Store store = OpenStore(1);   // the booster rows woke last: the result must still go to the row clicked
        store.OpenTab(0);
        WatchAndBuy(Row<StoreProductItem>(store, 102));
        // With no coins the purchase grants nothing and opens the offer instead.
        Assert.Equal(0, Count(ITEM_PREDEFINED_ID.COIN));
        NotEnoughAsset offer = PopupManager.Instance.i_objNotEnoughAsset;
        Assert.True(offer.bOpened);
        Assert.Equal(123, offer.m_objProductData.ID);   // 300 keys: the smallest pack above the 100 needed

        Engine.AndroidCalls.Clear();
        offer.OnClick_Buy();
        Assert.Contains(ShowVideo, Engine.AndroidCalls);
        InGameTimeManager.Instance.gameObject.SendMessage("Reward");
        // Buying from the offer closes it and saves the 300 keys.
        Assert.False(offer.gameObject.activeSelf);
        Assert.Equal("300", PlayerPrefs.GetString("Key"));
    }

    [Fact]
    public void CashProductOfflineFailsAndChangesNothing()
    {
        StartupTests.StartToLobby();
        DoubleCoinPopup popup = PopupManager.Instance.GetComponentInChildren<DoubleCoinPopup>(true);
        popup.Open();
        // Offline the cash row shows BUY rather than a store price, unlike the reachable case.
        Assert.Equal("BUY", popup.i_objEventProductItem.i_txtPrice.text);
        WatchAndBuy(popup.i_objEventProductItem);
        Assert.Equal(Phrase("NOTIFY_NETWORK_CONNECT"), ConfirmPopup.Instance.i_txtContents.text);
        ConfirmPopup.Instance.OnClick_BackButton();   // cancelled in the lobby, where no run shows its continue screen
        Assert.False(ConfirmPopup.Instance.i_objConfirmPopup.activeSelf);
        Input.QueueKey(KeyCode.Escape);
        Engine.Run(2);
        Assert.False(popup.gameObject.activeSelf);   // the popup under the notice still takes the back key

        // WAIT_CALLBACK is only the starting value, so the assert proves the callback changed it.
        BUY_RESULT_TYPE result = BUY_RESULT_TYPE.WAIT_CALLBACK;
        ProductDataManager.Instance.Buy(ProductDataManager.Instance.GetSetProductDataByID(1000000), r => result = r);
        // Buy on set product 1000000 raises the network notice, and its OK passes
        // FAIL_BILLING_PROCESS_FAIL to the callback with nothing granted.
        ConfirmPopup.Instance.OnClick_OK();
        Assert.Equal(BUY_RESULT_TYPE.FAIL_BILLING_PROCESS_FAIL, result);
        Assert.Equal(0, Count(ITEM_PREDEFINED_ID.COIN_2X_OBTAIN));
        Assert.Equal("", PlayerPrefs.GetString("EventProduct"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BoxPicksOnlyItemsWithWeightAboveZero()
    {
        // A box table where COIN has zero COMMON weight and is the only item with an AD weight
        // above zero.
        new MysteryBoxDataLoader(ITEM_PREDEFINED_ID.T_RANDOM_BOX).SetData(
            "ItemID,CountMax,CountMin,Weight_COMMON,Weight_AD\nCOIN,9,4,0,2\nPEANUT,2,1,3,0\nT_USE_RIDE,1,1,1,0\n");
        // Forty draws each way make a zero-weight pick very likely to show up if it could happen.
        // COMMON must never give COIN, and AD must always give COIN with a count from CountMin 4
        // to CountMax 9.
        for (int i = 0; i < 40; i++)
        {
            MysteryBoxManager.MysteryBoxReward common = MysteryBoxDataManager.Instance.PickReward(ITEM_PREDEFINED_ID.T_RANDOM_BOX, (int)MysteryBoxManager.MysteryBoxType.COMMON);
            Assert.NotEqual(ITEM_PREDEFINED_ID.COIN, common.ItemID);
            MysteryBoxManager.MysteryBoxReward ad = MysteryBoxDataManager.Instance.PickReward(ITEM_PREDEFINED_ID.T_RANDOM_BOX, (int)MysteryBoxManager.MysteryBoxType.AD);
            Assert.Equal(ITEM_PREDEFINED_ID.COIN, ad.ItemID);
            Assert.InRange(ad.ItemCount, 4, 9);
        }
    }

    [Fact]
    public void UpgradeRowFillsItsGaugeAndStopsAfterTheLastLevel()
    {
        StartupTests.StartToLobby();
        Store store = OpenStore(2);
        Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, 100000);
        UpgradeProductItem row = Row<UpgradeProductItem>(store.i_listTabWindow[2], 410);
        // Six purchases take the shoes upgrade row from product 410 to 416.
        for (int level = 1; level <= 6; level++) row.OnClick_Purchase();
        Assert.Equal(416, row.m_objProductData.ID);
        Assert.Equal("6", PlayerPrefs.GetString("UpgradeShoes"));
        Assert.Equal(6, row.i_tfmGageHolder.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        Assert.True(row.i_txtFull.gameObject.activeSelf);
        Assert.False(row.i_btnPurchase.gameObject.activeSelf);

        row.OnClick_Purchase();   // the last product: there is no next level to show
        Assert.Equal(416, row.m_objProductData.ID);
        // The expected total deducts seven prices, each double the last, from 500 to 32000.
        Assert.Equal(100000 - 500 - 1000 - 2000 - 4000 - 8000 - 16000 - 32000, Count(ITEM_PREDEFINED_ID.COIN));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void APurchaseInTheLobbyAfterHomeFromThePauseScreenIsKeptOverANewStart()
    {
        StartupTests.StartToLobby();
        Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, 700);
        LobbyUIManager.Instance.OnClick_StartGame();
        Engine.Run(10);
        GameUIManager.Instance.OnClick_Pause();
        GameUIManager.Instance.i_objPauseUI.OnClick_Home();
        // The ride is bought in the lobby reached through the pause screen's home button, with no
        // quit before the new start.
        WatchAndBuy(Row<SingleUseProductItem>(OpenStore(1), 200));

        StartupTests.StartAgain();
        // 700 added and 500 spent on the ride leaves 200, so both values were saved.
        Assert.Equal(200, Count(ITEM_PREDEFINED_ID.COIN));
        Assert.Equal(1, Count(ITEM_PREDEFINED_ID.T_USE_RIDE));
    }

    [Fact]
    public void AnUpgradeLevelBoughtInTheBoostersTabIsShownAndSoldNextInTheUpgradesTab()
    {
        StartupTests.StartToLobby();
        Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, 10000);
        Store store = OpenStore(2);
        UpgradeProductItem row = Row<UpgradeProductItem>(store.i_listTabWindow[2], 410);
        store.OpenTab(1);
        // Level 1 is bought from the boosters tab's copy of row 410.
        Row<UpgradeProductItem>(store.i_listTabWindow[1], 410).OnClick_Purchase();

        store.OpenTab(2);
        // The upgrades tab row then shows the next price of 1000 and one gauge cell; buying there
        // saves level 2 for 1500 in all.
        Assert.Equal("1000", row.i_txtPrice.text);
        Assert.Equal(1, row.i_tfmGageHolder.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        row.OnClick_Purchase();
        Assert.Equal("2", PlayerPrefs.GetString("UpgradeShoes"));
        Assert.Equal(10000 - 500 - 1000, Count(ITEM_PREDEFINED_ID.COIN));
    }

    [Fact]
    public void ALostCostumeStaysLostOverANewStart()
    {
        StartupTests.StartToLobby();
        Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, 10000);
        Assert.Equal(BUY_RESULT_TYPE.SUCCESS, ProductDataManager.Instance.BuyCostume(0, 1));
        // The costume is lost right after purchase, and the loss must be saved as well.
        CharacterInventory.Instance.LoseCostume(0, 1);

        StartupTests.StartAgain();
        Assert.False(CharacterInventory.Instance.HasCostume(0, 1));
    }

    [Fact]
    public void TheQKeyInPlayLeavesTheSavedValues()
    {
        StartupTests.StartToLobby();
        // Q is pressed and a frame run; the saved FirstRun flag must still be 1.
        Input.QueueKey(KeyCode.Q);
        Engine.Step();
        Assert.Equal("1", PlayerPrefs.GetString("FirstRun"));
    }
}
