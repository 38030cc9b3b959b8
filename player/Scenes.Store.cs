// The Main scene's store: the lobby Store with its tabs and tab buttons, the pop-up shops and the in-run shop. Each list
// holds its own hidden source row carrying the row component the list fills.
using System.Collections.Generic;
using tangent.callerel.ui.game;
using tangent.callerel.ui.lobby;
using tangent.callerel.ui.lobby.store;
using tangent.callerel.ui.popup;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildMainStore(LobbyUIManager lobby, PopupManager popups, GameUIManager game)
    {
        // The one Store object is handed to both the lobby and the pop-up manager, so either side
        // opens the same panel and tabs.
        Store store = Child<Store>(lobby.i_cvsLobby.transform, "Store");
        lobby.i_objStore = store;
        popups.i_objStore = store;
        Button open = Child<Button>(lobby.i_objMain.transform, "Button_Store");
        // The listener captures this store, so the button keeps opening it even if the managers'
        // fields are later reassigned.
        open.onClick.AddListener(() => store.Open());

        TabAsset asset = Tab<TabAsset>(store, "TabAsset");
        asset.i_objEventProductList = EventList(asset);
        asset.i_objRegularProductList = List<RegularProductList, StoreProductItem>(asset, "ProductList");

        TabBooster booster = Tab<TabBooster>(store, "TabBooster");
        booster.i_objUseItemProductList = List<RegularProductList, SingleUseProductItem>(booster, "UseItemList");
        booster.i_objDogtoyProductList = List<RegularProductList, DogtoyProductItem>(booster, "DogtoyList");
        // The booster and upgrade tabs each get their own UpgradeList child under their own tab,
        // so the two lists never share a source row.
        booster.i_objUpgradeProductList = UpgradeList(booster);

        TabUpgrade upgrade = Tab<TabUpgrade>(store, "TabUpgrade");
        upgrade.i_objRegularProductList = UpgradeList(upgrade);

        TabFreeCoin free = Tab<TabFreeCoin>(store, "TabFreeCoin");
        // EarnCoinList is not a RegularProductList, so the List helper's constraint rules it out
        // and its hidden row is built by hand.
        free.i_objEarnCoinList = Child<EarnCoinList>(free, "EarnCoinList");
        free.i_objEarnCoinList.i_objItemSource = Hidden(free.i_objEarnCoinList, "Row");
        free.i_objEarnCoinList.i_objItemSource.AddComponent<EarnCoinItem>();
        // The tab order here matches the order the tabs were created in.
        store.i_listTabWindow = new List<TabWindow> { asset, booster, upgrade, free };

        // The store pop-up was built hidden in BuildMain, so the search must include inactive
        // objects or it finds nothing; BuildMain must therefore run before this.
        popups.GetComponentInChildren<StorePopup>(true).i_objEventProductList = EventList(popups);
        AssetStore assetStore = Child<AssetStore>(popups, "AssetStore");
        assetStore.i_objRegularProductList = List<RegularProductList, StoreProductItem>(assetStore, "ProductList");
        Child<VehiclePopup>(popups, "VehiclePopup");
        DoubleCoinPopup doubleCoin = Child<DoubleCoinPopup>(popups, "DoubleCoinPopup");
        // The double-coin pop-up holds a single event row directly, not a list with a source row.
        doubleCoin.i_objEventProductItem = EventRow(doubleCoin, "EventProductItem");

        RunningStore running = Child<RunningStore>(game, "RunningStore");
        running.i_objRunningProductList = Child<RunningProductList>(running, "RunningProductList");
        running.i_objRunningProductList.i_objSource_ProductItem = Hidden(running.i_objRunningProductList, "Row");
        // The in-run shop's rows use the same row component as the booster tab's use-item list.
        running.i_objRunningProductList.i_objSource_ProductItem.AddComponent<SingleUseProductItem>();
    }

    /// <summary>A tab of the store with its own tab button.</summary>
    static T Tab<T>(Store store, string name) where T : TabWindow
    {
        T tab = Child<T>(store, name);
        // The tab button is a sibling of its tab under the store, named "Button_" plus the tab's
        // name, for example Button_TabAsset.
        tab.i_objTabButton = Child<Button>(store, "Button_" + name).gameObject.AddComponent<TabButton>();
        return tab;
    }

    /// <summary>An event product row with the three slots of its bundle.</summary>
    static EventProductItem EventRow(Component parent, string name)
    {
        EventProductItem row = Child<EventProductItem>(parent, name);
        row.i_listPackageItem = new List<EventProductPackageItem>();
        // Three slots, PackageItem0 to PackageItem2, each created active.
        for (int i = 0; i < 3; i++) row.i_listPackageItem.Add(Child<EventProductPackageItem>(row, "PackageItem" + i));
        return row;
    }

    static EventProductList EventList(Component parent)
    {
        EventProductList list = Child<EventProductList>(parent, "EventProductList");
        list.i_objSource_EventProductItem = EventRow(list, "Row").gameObject;
        // Only the row is switched off; its slots keep their own active flag, so a copy that is
        // switched on shows all three.
        list.i_objSource_EventProductItem.SetActive(false);
        return list;
    }

    /// <summary>Upgrade rows with a gauge of six steps.</summary>
    static RegularProductList UpgradeList(Component parent)
    {
        RegularProductList list = List<RegularProductList, UpgradeProductItem>(parent, "UpgradeList");
        // The List helper already put this component on the hidden row, so it is fetched rather
        // than added again.
        UpgradeProductItem row = list.i_objSource_ProductItem.GetComponent<UpgradeProductItem>();
        row.i_tfmGageHolder = new GameObject("GageHolder").transform;
        row.i_tfmGageHolder.SetParent(row.transform, false);
        // The six steps, Gage0 to Gage5, start hidden under the holder, and each copy of the row
        // carries its own set.
        for (int i = 0; i < 6; i++) Hidden(row.i_tfmGageHolder, "Gage" + i);
        return list;
    }
}
