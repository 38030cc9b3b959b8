// The Main scene's run: the resume countdown, the running items' slots, the in-game manager with the streamed track and
// its builder, the runner with its input and gold pocket, the friend, the camera following the runner, the effects, and
// the pool register whose children become the Default pool's prefabs: the track pieces PlatformBuilder asks for by name
// and the objects the patterns name. We have none of these prefabs: each piece is a blank arc of plain geometry, each
// pattern object a blank carrying what the code reads from it.
using System.Collections.Generic;
using tangent.callerel.ui.game;
using tangent.callerel.ui.game.countdown;
using tangent.callerel.ui.game.running;
using UnityEngine;

public static partial class Scenes
{
    static readonly string[] s_trackPieces = {
        "start", "forest_ground 1", "forest_ground 2", "forest_ground 3", "cave", "ground_curved",
        "ground_main_bisket 1", "ground_main_bisket 2", "ground_main_bisket 3", "ground_main_Cheese 1", "ground_main_Cheese 2", "ground_main_Cheese 3",
        "ground_main_pinkcake 1", "ground_main_pinkcake 2", "ground_main_pinkcake 3", "ground_main_RollCake 1", "ground_main_RollCake 2", "ground_main_RollCake 3",
        "pudding_ground 1", "pudding_ground 2", "pudding_ground 3", "ground_main_type_B", "ground_main_type_B2", "ground_main_type_C", "ground_main_type_C2",
        "tunnel_mini 1", "tunnel_mini" };

    static readonly TomInGameObject.TYPE[] s_items = {
        TomInGameObject.TYPE.Coin, TomInGameObject.TYPE.BigCoin, TomInGameObject.TYPE.Magnet, TomInGameObject.TYPE.Shoes,
        TomInGameObject.TYPE.Jetpack, TomInGameObject.TYPE.DoubleScore, TomInGameObject.TYPE.GoldPocket, TomInGameObject.TYPE.WeeklyItem };

    static readonly TomInGameObject.TYPE[] s_obstacles = {
        TomInGameObject.TYPE.JumpObstacle, TomInGameObject.TYPE.SlideObstacle, TomInGameObject.TYPE.SlideObstacle2,
        TomInGameObject.TYPE.LongBench, TomInGameObject.TYPE.Slope };

    static readonly string[] s_cars = { "Bus.Old", "BusHead", "Bus", "BusStatic", "BusStatic2", "Raft" };

    static Transform Part(Component parent, string name)
    {
        Transform part = new GameObject(name).transform;
        part.SetParent(parent.transform, false);
        return part;
    }

    static void BuildMainRun(GameUIManager game)
    {
        // the resume countdown shows a digit sprite for each of its three seconds
        game.i_objCountdown = Child<Countdown>(game, "Countdown");
        game.i_objCountdown.i_asprDigit = new Sprite[] { new Sprite { name = "1" }, new Sprite { name = "2" }, new Sprite { name = "3" } };

        // a running item lasts while its gauge runs in one of the running screen's item slots
        Running running = game.GetComponentInChildren<Running>();
        running.i_objInGameItemList = Child<InGameItemList>(running.i_objRunningUI.transform, "InGameItemList");
        running.i_objInGameItemList.i_tfmGrid = Part(running.i_objInGameItemList, "Grid");
        for (int i = 0; i < 5; i++) Hidden(running.i_objInGameItemList.i_tfmGrid, "Item" + i).AddComponent<InGameItem>();

        TomInGameManager manager = Root<TomInGameManager>("TomInGameManager");
        // a tail bus follows the lead into its new lane along this curve
        manager.m_busShiftingCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        manager.gameObject.AddComponent<DynamicPlatform>().m_builder = manager.gameObject.AddComponent<PlatformBuilder>();
        TomRunnerController runner = manager.m_runner = Child<TomRunnerController>(manager, "Runner");
        runner.gameObject.AddComponent<TomInGameInputManager>();
        // a tap coin flies along one of the pocket's curves of four points
        runner.m_GoldPocketController = Child<GoldPocketController>(runner, "GoldPocket");
        GoldPocketController.Bezier curve = new GoldPocketController.Bezier { points = new Transform[4] };
        for (int i = 0; i < 4; i++) curve.points[i] = Part(runner.m_GoldPocketController, "Point" + i);
        runner.m_GoldPocketController.controlPoints = new List<GoldPocketController.Bezier> { curve };
        manager.m_friend = Child<TomFriendController>(manager, "Friend");
        Root<TomInGameCamera>("InGameCamera").m_target = runner;
        Root<EffectManager>("EffectManager");

        Transform register = new GameObject("PlatformPoolRegister").transform;
        foreach (string name in s_trackPieces)
        {
            PlatformNodeArc piece = Child<PlatformNodeArc>(register, name);
            piece.controls = new Vector3[] { Vector3.zero, new Vector3(0f, 0f, 40f) };
            piece.normals = new Vector3[] { Vector3.up, Vector3.up };
            if (name.StartsWith("tunnel")) piece.gameObject.AddComponent<TunnelGatesControler>();
        }
        // a copy is picked up or met as its component's type says; a car's body is its first child
        foreach (TomInGameObject.TYPE type in s_items) Child<TomInGameItem>(register, type.ToString()).m_type = type;
        foreach (TomInGameObject.TYPE type in s_obstacles) Child<TomInGameObject>(register, type.ToString()).m_type = type;
        foreach (string name in s_cars)
        {
            Bus car = Child<Bus>(register, name);
            car.m_type = TomInGameObject.TYPE.Bus;
            Part(car, "Body");
        }
        Child<TomInGameItemAlphabet>(register, "DailyItem").m_type = TomInGameObject.TYPE.DailyItem;
        GoldPocketCoin coin = Child<GoldPocketCoin>(register, "GoldPocket_Coin");
        coin.m_tran = coin.transform;
        register.gameObject.AddComponent<PlatformPoolRegister>();
    }
}
