/*
 * Plays runs from the lobby by queuing keys, firing touch events and clicking UI handlers, then
 * stepping engine frames and checking the runner, RunningData, missions, inventory and saved
 * PlayerPrefs. Start seeds Random and begins the run. RunTo and Key move it forward, and Place
 * drops pattern objects onto the track so each test meets a known obstacle at a known z. Task puts
 * missions into the current set's slots before or during a run so the run's events reach them.
 * Each test first reaches the lobby through StartupTests.StartToLobby and ends by asserting that
 * no exceptions were recorded.
 */
using System.Collections.Generic;
using System.Linq;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.callerel.ui.game;
using tangent.callerel.ui.game.result;
using tangent.callerel.ui.game.running;
using tangent.callerel.ui.lobby;
using tangent.callerel.ui.popup;
using tangent.gamelib.usertask;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class RunTests : Fresh
{
    /// <summary>
    /// Casts the in-game manager singleton to TomInGameManager; Runner and the tests' direct field
    /// writes depend on the run using that type.
    /// </summary>
    static TomInGameManager Game { get { return (TomInGameManager)InGameManager.Instance; } }
    static TomRunnerController Runner { get { return Game.m_runner; } }
    static RunningData Data { get { return GameDataManager.Instance.RunningData; } }
    /// <summary>
    /// Z is the runner's forward distance along the track, the unit that RunTo, Place offsets,
    /// score checks and the track-length checks all measure in.
    /// </summary>
    static float Z { get { return Runner.GetPlatformPos().z; } }

    /// <summary>Presses the lobby's start button and runs the first frame of the run (the track's draws are seeded).</summary>
    static void Start()
    {
        // The seed is set before the click so the track drawn for the run repeats. The positions
        // the tests rely on depend on it: the barrier met in the centre lane, the weekly item at
        // 31.5 and the tunnels near 1040.
        Random.InitState(9);
        LobbyUIManager.Instance.OnClick_StartGame();
        Engine.Step();
        Assert.Equal(InGameManager.STATE.PLAYING, Game.GetState());
    }

    static void RunTo(float z)
    {
        // Waits on reaching z or on death, so a crash ends the wait early and the next assert
        // reports where it happened; 1000 is the frame limit.
        Assert.True(Engine.RunUntil(() => Z >= z || Runner.isDead, 1000));
        Assert.False(Runner.isDead, "died at " + Runner.GetPlatformPos());
    }

    static void Key(KeyCode key)
    {
        // The key is queued before the step so that frame's input read sees it.
        Input.QueueKey(key);
        Engine.Step();
    }

    /// <summary>Places a pattern object at track position (x, 0, z) as the builder does, on the piece there.</summary>
    static void Place(string pattern, float x, float z)
    {
        PatternItemData data = PatternItemDataManager.Instance.GetPatternItemData(pattern);
        Vector3 pos = new Vector3(x, 0f, z);
        // The object is parented to the node found at pos, so it sits on the track piece that
        // holds that z.
        DynamicPlatform.Instance.m_builder.AddItem(data, pos, data.type, DynamicPlatform.Instance.GetNode(pos).transform);
    }

    [Fact]
    public void ARunFromTheLobbyEndsOnTheResultWithTheScoreAndCoinsSaved()
    {
        StartupTests.StartToLobby();
        // Coin count before the run; the saved total afterwards must be this plus the run's coins.
        long coins = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.COIN);
        Start();
        Key(KeyCode.RightArrow);
        Engine.Run(10);
        // Ten frames let the lane change finish; lanes are the whole x values -1, 0 and 1.
        Assert.Equal(1f, Runner.GetPlatformPos().x);
        Key(KeyCode.LeftArrow);
        Engine.Run(10);
        Assert.Equal(0f, Runner.GetPlatformPos().x);
        Key(KeyCode.UpArrow);
        Engine.Step();
        // One frame after the jump the runner is already above the ground and no longer grounded.
        Assert.True(Runner.GetPlatformPos().y > 0f && !Runner.isGrounded);

        // the centre lane meets a barrier soon enough; the continue screen is declined with no keys to pay
        Assert.True(Engine.RunUntil(() => Runner.isDead, 900));
        Assert.Equal(RunningData.State.DEAD, Data.CurrentState);
        // Score follows distance: a death at Z = 150.7 allows a score from 148 to 150, since
        // (long)150.7 is 150.
        Assert.InRange(Data.Score, (long)Z - 2, (long)Z);
        Assert.True(Data.Coin > 0);
        // The frames let the continue screen come up before its blank area is tapped to decline
        // it.
        Engine.Run(20);
        Continue.instance.OnClick_Blank();

        // The top score and the highscore popup both show the distance score plus the coin score,
        // so a score of 150 with a coin score of 40 saves "190".
        long result = Data.Score + Data.CoinScore;
        Assert.Equal(result.ToString(), PlayerPrefs.GetString("MyTopScore"));
        Assert.Equal((coins + Data.Coin).ToString(), PlayerPrefs.GetString("Coin"));
        Highscore highscore = PopupManager.Instance.i_objHighscore;
        Assert.Equal(result.ToString(), highscore.i_txtScore.text);
        // The frames let the highscore popup settle before its tap opens the result screen.
        Engine.Run(40);
        highscore.OnClick_Tap();
        Assert.True(GameUIManager.Instance.i_objResultUI.i_objResultUI.activeInHierarchy);
        // The result screen shows the distance score alone with group separators (N0), so 1500
        // reads as 1,500 in an English culture.
        Assert.Equal(Data.Score.ToString("N0"), GameUIManager.Instance.i_objResultUI.i_objScore.i_txtScore.text);
        Assert.Empty(Engine.Exceptions);

        // After Engine.Reset the same PlayerPrefs values still read back, so they were written out
        // rather than held only by this run's objects.
        Engine.Reset();
        Assert.Equal(result.ToString(), PlayerPrefs.GetString("MyTopScore"));
        Assert.Equal((coins + Data.Coin).ToString(), PlayerPrefs.GetString("Coin"));
    }

    [Fact]
    public void AContinuePaidWithKeysRevivesTheRunnerAndPauseHoldsTheRunUntilTheCountdownEnds()
    {
        StartupTests.StartToLobby();
        // Three peanuts are enough to pay for the continue; the asserts below expect one spent,
        // two left, and KeyForContinue at 2.
        Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.PEANUT, 3);
        Start();
        Assert.True(Engine.RunUntil(() => Runner.isDead, 900));
        // The death position is kept so the revived runner can be checked to get 20 past it
        // without dying again.
        float z = Z;
        Engine.Run(5);
        Continue.instance.OnClick_SaveMe();
        Assert.Equal(2, Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.PEANUT));
        Assert.Equal(2, Data.KeyForContinue);
        Assert.Equal(InGameManager.STATE.PLAYING, Game.GetState());
        RunTo(z + 20f);

        GameUIManager.Instance.OnClick_Pause();
        z = Z;
        Engine.Run(30);
        // Exact equality is intended: while paused, 30 frames must not move the runner at all.
        Assert.Equal(z, Z);
        Assert.Equal(RunningData.State.PAUSE, Data.CurrentState);
        GameUIManager.Instance.OnClick_Resume();
        // Resume starts a countdown, and the state is back to RUNNING only once it ends; if that
        // never happens, the recorded exceptions become the failure message.
        Assert.True(Engine.RunUntil(() => Data.CurrentState == RunningData.State.RUNNING, 200), string.Join("\n", Engine.Exceptions));
        Engine.Run(3);
        // Three more frames show forward movement has resumed.
        Assert.True(Z > z);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ABoosterUsedAtTheStartFliesTheRunnerAtDoubleSpeedUntilItRunsOut()
    {
        StartupTests.StartToLobby();
        Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.T_MEGA_HEAD_START, 1);
        Start();
        // A few frames let the start-of-run booster button appear before it is found and used.
        Engine.Run(3);
        Object.FindObjectOfType<StartingPointItem>().OnClick_Use();
        Assert.Equal(0, Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.T_MEGA_HEAD_START));
        // A barrier 30 ahead in the centre lane, which the flying runner must pass over.
        Place("JO", 0f, Z + 30f);
        Engine.Run(60);
        // During the boost the move speed is twice the track's normal speed at Z, compared to 2
        // decimal places.
        Assert.Equal(2f, Runner.moveSpeed / Runner.GetSpeed(Z), 2);
        Assert.Equal(TomInGameConfig.config.jetpackJumpHeight, Runner.GetPlatformPos().y);
        // Landing marks the end of the boost; after it the runner is alive and the speed ratio is
        // back to 1.
        Assert.True(Engine.RunUntil(() => Runner.isGrounded, 200));
        Assert.False(Runner.isDead);
        Assert.Equal(1f, Runner.moveSpeed / Runner.GetSpeed(Z), 2);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ARideTakenByADoubleTapCostsATicketAndItsBoardTakesACrash()
    {
        StartupTests.StartToLobby();
        Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.T_USE_RIDE, 2);
        Start();
        // Two pointer-downs on the runner's input trigger make the double tap that takes a ride.
        EventTrigger touch = Runner.GetComponent<TomInGameInputManager>().i_eventTrigger;
        touch.Execute(EventTriggerType.PointerDown, new PointerEventData(EventSystem.current));
        touch.Execute(EventTriggerType.PointerDown, new PointerEventData(EventSystem.current));
        // One of the two tickets is spent, and the ride item is VALID for this run.
        Assert.Equal(1, Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.T_USE_RIDE));
        Assert.Equal(RunningData.RunningItemState.State.VALID, Data.GetRunningItemState((int)ITEM_PREDEFINED_ID.T_USE_RIDE));

        // The barrier 10 ahead is struck while riding. RunTo fails on death, so getting past it
        // alive and the ride item leaving VALID show that the board took the crash.
        Place("JO", 0f, Z + 10f);
        RunTo(Z + 15f);
        Assert.NotEqual(RunningData.RunningItemState.State.VALID, Data.GetRunningItemState((int)ITEM_PREDEFINED_ID.T_USE_RIDE));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheTrackStaysAheadOfTheRunnerACoinCountsOnceAndPatternsFollowThePlayTime()
    {
        StartupTests.StartToLobby();
        Start();
        // At the start the oldest track piece is the one named start.
        Assert.Equal("start", DynamicPlatform.Instance.TheOldest().name);
        Key(KeyCode.RightArrow);
        // the right lane holds only coins and items until the easy patterns; every coin taken is one coin more
        HashSet<(TomInGameItem, Vector3)> taken = new HashSet<(TomInGameItem, Vector3)>();
        while (Z < 200f)
        {
            Engine.Step();
            Assert.False(Runner.isDead);
            foreach (TomInGameItem coin in TomInGameItem.m_items.Where(i => i.m_type == TomInGameObject.TYPE.Coin && !i.IsActiveItem))
                taken.Add((coin, coin.platformPos));
            // The run's coin count must equal the distinct coins taken on every frame, so a double
            // count fails at once.
            Assert.Equal(taken.Count, Data.Coin);
            // The track must always reach at least 130 ahead, and its oldest piece may end no more
            // than 40 behind, so pieces are added ahead and dropped behind as the runner moves.
            Assert.True(DynamicPlatform.Instance.TheLatest().GetMax().z >= Z + 130f);
            Assert.True(DynamicPlatform.Instance.TheOldest().GetMax().z >= Z - 40f);
        }
        Assert.True(Data.Coin > 10);
        // By Z 200 the play time has not reached the easy threshold, so patterns are still
        // VeryEasy.
        Assert.Equal(DynamicPlatform.PatternType.VeryEasy, DynamicPlatform.Instance.m_PatternType);

        // the easy and the hard patterns, and no other, are placed once the play time reaches theirs
        foreach (var (time, type, sign) in new[] { (TomInGameConfig.config.easyPatternTime, DynamicPlatform.PatternType.Easy, "BS"), (TomInGameConfig.config.hardPatternTime, DynamicPlatform.PatternType.Hard, "SB") })
        {
            // The threshold is written into m_StartGameTime, and after a single step the pattern
            // type must have switched to the one paired with it.
            Game.m_StartGameTime = time;
            Engine.Step();
            Assert.Equal(type, DynamicPlatform.Instance.m_PatternType);
            // Pieces built beyond this z are laid under the new type.
            float placed = DynamicPlatform.Instance.TheLatest().GetMax().z;
            Engine.Run(60);
            // Gathers every object name in the 12 pattern units that follow that z.
            IEnumerable<string> names = Enumerable.Range(0, 12).Select(i => DynamicPlatform.Instance.GetPlatformObject(placed + i * TomInGameConfig.config.patternUnitSize)).SelectMany(o => o.m_objectsName);
            // The sign paired with the type must appear among those names, showing a pattern of
            // that type was actually laid.
            Assert.Contains(sign, names);
        }
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Builds a mission that counts events of the given type on the given target toward goal, marks
    /// it CURRENT, and stores it in slot index of the current set, replacing what was there. It
    /// returns the mission so the test can read its ProgressCount.
    /// </summary>
    static Mission Task(int index, USERTASK_EVENT_TYPE type, int target, long goal = 10)
    {
        Mission mission = new Mission(index, goal, (int)type, new HashSet<int> { target }, UserTask.PROGRESS_TYPE.ADD_COUNT, 0, 0, Mission.SkipType.COIN);
        mission.UpdateState(0, UserTask.STATE_TYPE.CURRENT);
        return MissionManager.Instance.CurrentMissionSet.MissionList[index] = mission;
    }

    [Fact]
    public void AJumpClearsALowBarrierARollPassesUnderAHighOneAndABumpTurnsBackEachReachingTheMissions()
    {
        StartupTests.StartToLobby();
        Mission jump = Task(0, USERTASK_EVENT_TYPE.JUMP, (int)USERTASK_RUNNING_LANE_TYPE.AT_LANE_RIGHT);
        Mission over = Task(1, USERTASK_EVENT_TYPE.JUMP_OVER, (int)USERTASK_ACTION_TARGET_TYPE.OBSTACLE_JUMP_BARRIER);
        Mission roll = Task(2, USERTASK_EVENT_TYPE.ROLL, (int)USERTASK_RUNNING_LANE_TYPE.AT_LANE_RIGHT);
        Start();
        Key(KeyCode.RightArrow);
        // A barrier at 14 and another at 40 in the right lane, and a bench in the centre lane at
        // 60.
        Place("JO", 1f, 14f);
        Place("SO", 1f, 40f);
        Place("LongBench", 0f, 60f);

        RunTo(5f);
        // Jumping at 5 carries the runner over the barrier at 14, so the right-lane jump mission
        // and the jump-over mission each count once.
        Key(KeyCode.UpArrow);
        RunTo(16f);
        Assert.Equal(1, jump.ProgressCount);
        Assert.Equal(1, over.ProgressCount);
        // The runner must be back on the ground within 60 frames, before the roll at 32.
        Assert.True(Engine.RunUntil(() => Runner.isGrounded, 60));
        RunTo(32f);
        Key(KeyCode.DownArrow);
        RunTo(42f);
        Assert.Equal(1, roll.ProgressCount);

        // The bump mission replaces the jump mission in slot 0 while the run is going.
        Mission bump = Task(0, USERTASK_EVENT_TYPE.BUMP_INTO, (int)USERTASK_ACTION_TARGET_TYPE.OBSTACLE_BENCH);
        RunTo(57f);
        // Turning left at 57 heads into the bench at 60 in the centre lane; the bump sends the
        // runner back to x 1 and counts once.
        Key(KeyCode.LeftArrow);
        RunTo(66f);
        Assert.Equal(1f, Runner.GetPlatformPos().x);
        Assert.Equal(1, bump.ProgressCount);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AWeeklyItemMetInARunCountsOnceTheHuntCompletesOnceAndNoneIsPlacedAfter()
    {
        StartupTests.StartToLobby();
        // Nine items obtained beforehand, so the first one met in the run makes ten.
        for (int i = 0; i < 9; i++) WeeklyEventManager.Instance.ObtainItem();
        Start();
        Key(KeyCode.RightArrow);
        RunTo(40f);     // the right lane's first weekly item is at 31.5
        Assert.Equal(10, WeeklyEventManager.Instance.ObtainItemCount);

        // the items placed before the hunt was done are still met, but its banner comes down once and no more are placed
        RectTransform banner = TopNotificationManager.Instance.i_objCompleteWeeklyEvent.GetComponent<RectTransform>();
        int plays = 0;
        // Counts the banner's descents: a play is counted only when it goes from not down to down,
        // where down means active and anchored below y 150.
        for (bool down = false; Z < 250f; Engine.Step())
        {
            Assert.False(Runner.isDead);
            if (!down && banner.gameObject.activeSelf && banner.anchoredPosition.y < 150f) plays++;
            down = banner.gameObject.activeSelf && banner.anchoredPosition.y < 150f;
        }
        Assert.True(WeeklyEventManager.Instance.ObtainItemCount > 10);
        Assert.Equal(1, plays);
        // By 250 no weekly item is left among the items, so none were placed after the hunt was
        // done.
        Assert.DoesNotContain(TomInGameItem.m_items, i => i.m_type == TomInGameObject.TYPE.WeeklyItem);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnItemsUseTimeStillRunningWhenTheRunEndsIsBackToZero()
    {
        StartupTests.StartToLobby();
        // Tracks the item's consecutive use time, with a goal of 100000 so it cannot complete
        // within the test.
        Mission magnet = Task(0, USERTASK_EVENT_TYPE.USE_ITEM_CONSECUTIVE_MILLISECOND, (int)ITEM_PREDEFINED_ID.T_VACCUM_CLEANER, 100000);
        Start();
        Place("Magnet", 0f, Z + 5f);
        // The pickup at +5 starts the item's use time, and the barrier at +20 kills the runner
        // while that time is still running.
        Place("JO", 0f, Z + 20f);
        Assert.True(Engine.RunUntil(() => Runner.isDead, 300));
        Assert.True(magnet.ProgressCount > 0);
        Engine.Run(20);
        Continue.instance.OnClick_Blank();
        // Declining the continue ends the run, and the still-running count goes back to 0 rather
        // than being kept.
        Assert.Equal(0, magnet.ProgressCount);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ATunnelsGoldPocketLeavesItsPatternAsReadAndAPooledObjectComesBackWherePlaced()
    {
        StartupTests.StartToLobby();
        Start();
        Key(KeyCode.RightArrow);
        // a pattern object despawned in the middle of a move comes back from the pool where it is placed
        PatternItemData data = PatternItemDataManager.Instance.GetPatternItemData("JO");
        Vector3 pos = new Vector3(-1f, 0f, Z + 60f);
        Transform placed = DynamicPlatform.Instance.AddItem(data, pos, data.type, DynamicPlatform.Instance.GetNode(pos).transform);
        // The object is despawned while its 30-unit move is under way.
        placed.GetComponent<TomInGameObject>().Move(pos + Vector3.forward * 30f, 10f);
        placed.GetComponent<TomInGameObject>().Despawn();
        // Assert.Same shows the pool hands back the very same object; the next check shows its old
        // move no longer carries it away from pos.
        Assert.Same(placed, DynamicPlatform.Instance.AddItem(data, pos, data.type, DynamicPlatform.Instance.GetNode(pos).transform));
        Engine.Run(10);
        Assert.Equal(pos, placed.GetComponent<TomInGameObject>().platformPos);

        // the first tunnel pair starts near 1040; the easy patterns are held off so the right lane stays clear
        while (Z < 1120f)
        {
            // Rewritten on every frame so the hold lasts all the way to 1120.
            Game.m_StartGameTime = 0f;
            Engine.Step();
            Assert.False(Runner.isDead);
        }
        // Each pattern's rows are joined as path0,path1,path2 and separated by spaces. Matching
        // the expected strings shows the pocket's coins are still in the pattern data after the
        // tunnels were built.
        foreach (var (name, rows) in new[] { ("tunnel_mini 1", ",Coin, ,Coin,"), ("tunnel_mini", "Coin,,Coin Coin,,Coin") })
            Assert.Equal(rows, string.Join(" ", PlatformDataLoader.Instance.GetPattern(name).Select(r => r.path0 + "," + r.path1 + "," + r.path2)));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFriendDrawnAsTheRunnersOwnCharacterIsAnotherOfTheThreeWithItsModel()
    {
        StartupTests.StartToLobby();
        // Makes character 2 with costume 0 the runner's own before the run.
        MyInfo.Instance.ChangeCharacter(2, 0);
        Start();
        Random.InitState(8);    // draws character 2, the runner's own, then costume 0
        Game.NewFriendEncounter();
        // The friend must carry a model other than the runner's own, found by name among its
        // children.
        Assert.Contains(Game.m_friend.transform.Cast<Transform>(), t => t.name == "Rocky_Basic_UI(Clone)");
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheEndScreensAdRewardsComeOnlyAfterTheirAdOnceAndAsShown()
    {
        StartupTests.StartToLobby();
        Start();
        Assert.True(Engine.RunUntil(() => Runner.isDead, 900));
        Engine.Run(20);
        // the continue screen's reward: a return to the game grants it only after its ad was chosen, once per ad
        foreach (var (ad, peanuts) in new[] { (false, 0), (true, 1), (false, 1) })
        {
            if (ad) Continue.instance.OnClick_AdRewardVideo();
            // A pause and then a resume are sent to every object, as when the app goes to the
            // background and returns.
            Engine.SendToAll("OnApplicationPause", true);
            Engine.SendToAll("OnApplicationPause", false);
            Assert.Equal(peanuts, Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.PEANUT));
        }
        // Taps away the ad reward popup so the continue screen underneath can be declined.
        PopupManager.Instance.i_objADRewardPopup.OnClick_Tap();
        Continue.instance.OnClick_Blank();
        Engine.Run(40);
        PopupManager.Instance.i_objHighscore.OnClick_Tap();

        // the result screen's reward is the one it shows
        Result result = GameUIManager.Instance.i_objResultUI;
        long coins = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.COIN);
        result.OnClick_AdRewardVideo();
        // The shown count and the coins actually granted must both be 50.
        Assert.Equal("x50", result.i_txtAdCount.text);
        Assert.Equal(coins + 50, Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.COIN));
        Assert.Empty(Engine.Exceptions);
    }
}
