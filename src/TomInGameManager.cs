/*
 * Runs the running scene and the lobby. Awake subscribes to UI, lobby, resource and inventory
 * events, and those events move the shared InGameManager state between LOBBY, START_INGAME,
 * PLAYING and GAME_END. Each frame, Update expires the mega head start when its deadline passes,
 * counts play time outside the gold pocket, asks DynamicPlatform to check patterns, and moves the
 * camera shaker while a shake is running. The runner and friend controllers get their models from
 * ResourceManager, using the player's current character, costume, vehicle and toy IDs. Gameplay
 * callbacks from those controllers go on to GameUIManager, GameDataManager and UserTaskManager,
 * and the voice handlers turn the runner's focus and speaking flags on and off, gated by
 * listeningEnable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using tangent.callerel.item;
using tangent.callerel.ui;
using tangent.callerel.ui.game;
using tangent.callerel.ui.lobby;
using UnityEngine;
using tangent.callerel.data;
using tangent.callerel.resource;
using tangent.callerel.sound;

using Random = UnityEngine.Random;

public class TomInGameManager : InGameManager
{

    /// <summary>
    /// Found on this object or a child in Awake; PlayAnimation, SetAnimatorInt and
    /// SetAnimationTrigger all use it, so none of them may run before Awake.
    /// </summary>
    private Animator m_ani;
	public TomRunnerController m_runner;
	public TomFriendController m_friend;

    /// <summary>
    /// Passed to the friend's InitModel in AttachToy as the holder the toy model is attached to.
    /// </summary>
    public GameObject i_objToyHolder; 

    public SkyboxCamera     skyboxCamera;
    public Camera           m_mainCamera;
    public Transform        m_cameraShaker;

    public AnimationCurve   m_busShiftingCurve;

    /// <summary>
    /// Seconds played since StartGame set it to zero; Update adds deltaTime only in PLAYING and
    /// only while the runner is outside the gold pocket.
    /// </summary>
    public float            m_StartGameTime; 
    
	public Animator 		m_adDiamond;

    private Queue<int> m_friendsRecord = new Queue<int>();

    /// <summary>
    /// Follows the lobby main screen: set by Event_OnLobbyMainShow and cleared by
    /// Event_OnLobbyMainHide.
    /// </summary>
    private bool m_lobbyIsShowing;

    /// <summary>
    /// Seconds of camera shake left; Update counts it down while game time is not paused and snaps
    /// the shaker back to zero otherwise.
    /// </summary>
    private float shakingTime;
    /// <summary>
    /// Half range per axis of the random camera offset picked in Update.
    /// </summary>
    private Vector3 shakingAmount;

    private GameUIManager gameUIManager
    {
        get
        {
            return GameUIManager.Instance;
        }
    }

    private UserTaskManager taskManager
    {
        get
        {
            return UserTaskManager.Instance;
        }
    }
    
    /// <summary>
    /// Gates whether voice recording and replay start focus and speaking on the runner; clearing it
    /// does not end a focus already set, which OnVoiceRecordStopped still undoes.
    /// </summary>
    public void SetListeningMode(bool on)
    {
        Debug.Log("TomInGameManager_SetListeningMode++++++++++++++++++");
        listeningEnable = on;
    }
    
    /// <summary>
    /// Plays diamond_away from the start of layer 0 on the ad diamond, then keeps listening off for
    /// the 0.3 + 3.0 = 3.3 seconds of both waits before turning it back on.
    /// </summary>
    IEnumerator LobbyAdAnimationProcess()
    {
        Debug.Log("TomInGameManager_LobbyAdAnimationProcess++++++++++++++++++");
        SetListeningMode(false);
        m_adDiamond.Play("diamond_away", 0, 0);

        yield return new WaitForSeconds(0.3f);
        
        yield return new WaitForSeconds(3.0f);

        SetListeningMode(true);
        
    }

    private void Awake()
    {        
        Debug.Log("TomInGameManager_Awake++++++++++++++++++");       
        // Makes this the shared InGameManager instance, which TomInGameObject casts back to
        // TomInGameManager.
        InGameManager.Instance = this;
        m_ani = gameObject.GetComponentInChildren<Animator>();

        GameUIManager.OnStartRunning += StartGame;
        GameUIManager.OnResumeRunning += OnResumeRunning;
        GameUIManager.OnPauseRunning += OnPauseRunning;
        // Bound straight to the runner, so m_runner must be assigned in the scene before Awake
        // runs.
        GameUIManager.OnExpireRunningItem += m_runner.OnExpireRunningItem;
        ResourceManager.Instance.OnUIStartUsingCharacterModels += OnUIStartUsingCharacterModels;
        ResourceManager.Instance.OnUIEndUsingCharacterModels += OnUIEndUsingCharacterModels;
        GameUIManager.OnContinueRunning += OnContinueRunning;

        UIManager.OnStartLobby += OnStartLobby;
        LobbyUIManager.Event_OnLobbyMainShow += Event_OnLobbyMainShow;
        LobbyUIManager.Event_OnLobbyMainHide += Event_OnLobbyMainHide;

        // OnMegaHeadStart runs each time a mega head start item is consumed from the inventory.
        Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_MEGA_HEAD_START, OnMegaHeadStart);

    }

    private void HandleOnStartLobby()
    {
       
    }

    void Event_OnLobbyMainShow()
    {
        Debug.Log("TomInGameManager_Event_OnLobbyMainShow++++++++++++++++++");
        m_lobbyIsShowing = true;
		// Look-at interaction follows the lobby: on while the main lobby shows and off when it
		// hides.
		LookAtController.SetInteractionEnable(true);
	}
    

	void Event_OnLobbyMainHide()
	{
        Debug.Log("TomInGameManager_Event_OnLobbyMainHide++++++++++++++++++");
        m_lobbyIsShowing = false;
		LookAtController.SetInteractionEnable(false);
	}

    private void Start()
    {
        
        Debug.Log("TomInGameManager_Start++++++++++++++++++");
        
        
		// Loads the runner and vehicle for the current selection; the state moves to INITIALIZED
		// only from NOT_INITIALIZED, so a state that has already moved on is left alone.
		InitRunner();

        if (GetState() == STATE.NOT_INITIALIZED)
        {
            SetState(InGameManager.STATE.INITIALIZED);

        }
    }

    /// <summary>
    /// Replaces any shake still running rather than adding to it; Update does the actual moving.
    /// </summary>
    public void ShakeCamera(float time, Vector3 amount)
    {
        Debug.Log("TomInGameManager_ShakeCamera++++++++++++++++++");
        shakingTime = time;
        shakingAmount = amount;
    }

    /// <summary>
    /// Shakes only a live friend near the runner's lane: platform x values 0.3 and 0.0 differ by
    /// less than 0.5 and shake it, while 1.0 and 0.0 do not.
    /// </summary>
    public void EarthquakeAttack()
    {
        Debug.Log("TomInGameManager_EarthquakeAttack++++++++++++++++++");
        if (m_friend != null)
        {
            if (!m_friend.isDead)
            {
                if (Mathf.Abs(m_friend.GetPlatformPos().x - m_runner.GetPlatformPos().x) < 0.5f)
                {
                    m_friend.Shaked();
                }
            }
        }
    }

    float m_prevRunnerZ;

    public Transform        m_bumpPosition;     

    /// <summary>
    /// A zero duration restarts the state at normalized time 0 on the first layer that has it
    /// (layer -1); any other value cross-fades over that duration.
    /// </summary>
    public void PlayAnimation(string anim, float transitionDuration = 0f)
    {
        Debug.Log("TomInGameManager_PlayAnimation++++++++++++++++++");
        if (transitionDuration != 0f)
            m_ani.CrossFade(anim, transitionDuration);
        else
            m_ani.Play(anim, -1, 0f);
    }

    public void SetAnimatorInt(string param, int value)
    {
        Debug.Log("TomInGameManager_SetAnimatorInt++++++++++++++++++");
        m_ani.SetInteger(param, value);
    }

    /// <summary>
    /// Sets a bool parameter, not an Animator trigger, so the value stays until it is set again.
    /// </summary>
    public void SetAnimationTrigger(string parm, bool isTrigger)
    {
        Debug.Log("TomInGameManager_SetAnimationTrigger++++++++++++++++++");
        m_ani.SetBool(parm, isTrigger);
    }

    public void StopAllAnimations()
    {

    }

    float m_megaHeadStartItemStartTime;
    float m_megaHeadStartItemEndTime;
    /// <summary>
    /// Number of mega head starts used in the current activation; the first sets the start time and
    /// each later one pushes the end time out.
    /// </summary>
    int m_megaHeadUseCount;
    bool m_vehicleCanSuperJump;
    bool m_vehicleCanDoubleJujmp;
    bool m_vehicleCanGlide;
    int m_vehicleTrailType;

    void OnResumeRunning()
    {
        Debug.Log("TomInGameManager_OnResumeRunning++++++++++++++++++");
        InGameTimeManager.Instance.Resume();
    }

    void OnPauseRunning()
    {
        Debug.Log("TomInGameManager_OnPauseRunning++++++++++++++++++");
        InGameTimeManager.Instance.Pause();
    }

    public void AttachToy()
    {
        Debug.Log("TomInGameManager_AttachToy++++++++++++++++++");
        // The stored toy ID is cast to the item enum for the resource lookup and back to int for
        // InitModel.
        ITEM_PREDEFINED_ID toyID = (ITEM_PREDEFINED_ID )MyInfo.Instance.CurrentDogtoyID;   

        m_friend.gameObject.SetActive(true);
        GameObject toyObject = ResourceManager.Instance.AcquireGameToyModel(this, toyID);
        m_friend.InitModel(toyObject, (int)toyID, 0, i_objToyHolder);
    }

    public void ToyRunning()
    {
        Debug.Log("TomInGameManager_ToyRunning++++++++++++++++++");
        // Puts the friend 50 units ahead of the runner along platform z and starts it running.
        m_friend.SetFriendAndStartRunning(m_runner.GetPlatformPos().z + 50f);
    }

    bool focused = false;

    public void NewFriendEncounter()
    {
        Debug.Log("TomInGameManager_NewFriendEncounter++++++++++++++++++");
        const int DEF_CHARACTER_COUNT = 3;
        // The int Random.Range excludes the max, so the roll is 0..2. A roll equal to the player's
        // character moves on by one and wraps, so player 2 rolling 2 gets 0. The costume is drawn
        // from 0..4.
        int friendCharacterID = UnityEngine.Random.Range(0, DEF_CHARACTER_COUNT);
        if (friendCharacterID == MyInfo.Instance.CurrentCharacterID)
        {
            friendCharacterID = (friendCharacterID + 1) % DEF_CHARACTER_COUNT;
        }        
        InitFriend(friendCharacterID, UnityEngine.Random.Range(0, 5));
    }

    private void Update()
    {
        STATE state = GetState();
        switch(state)
        {
            case STATE.LOBBY:        
                break;
            case STATE.PLAYING:
                {
                    // An end time of zero means no mega head start is active. Once Time.time
                    // reaches the end, the counters reset so the next use starts a fresh
                    // activation, and the item expires on the runner.
                    if (m_megaHeadStartItemEndTime != 0 && Time.time >= m_megaHeadStartItemEndTime)
                    {
                        m_megaHeadStartItemEndTime = 0;
                        m_megaHeadUseCount = 0;
                        OnExpireRunningItem((int)ITEM_PREDEFINED_ID.T_MEGA_HEAD_START);
                    }

                    if (!m_runner.IsGoldPocket)
                        m_StartGameTime += Time.deltaTime;

                    DynamicPlatform.Instance.CheckPattern();
                }
                break;
            default:
                break;

        }

        // The shake advances only while game time is not paused; when it is paused or the time has
        // run out, the shaker returns to the origin each frame.
        if (!InGameTimeManager.Instance.IsPaused() && shakingTime > 0f)
        {
            shakingTime -= Time.deltaTime;
            // Each axis takes a uniform value in [-amount, +amount], picked again each frame;
            // amount.x = 0.2 gives an x offset between -0.2 and 0.2.
            Vector3 pos = new Vector3(
                Mathf.Lerp(-shakingAmount.x, shakingAmount.x, Random.Range(0f, 1f)),
                Mathf.Lerp(-shakingAmount.y, shakingAmount.y, Random.Range(0f, 1f)),
                Mathf.Lerp(-shakingAmount.z, shakingAmount.z, Random.Range(0f, 1f))
            );
            m_cameraShaker.localPosition = pos;
        }

        else
        {
            m_cameraShaker.localPosition = Vector3.zero;
        }
    }

    public void PauseAndResumeTime(float pausingDuration)
    {
    }
       
    void OnStartLobby()
    {
        Debug.Log("TomInGameManager_OnStartLobby++++++++++++++++++");
        
        // Resumes game time on entering the lobby, so a pause left over from a run does not carry
        // into it.
        InGameTimeManager.Instance.Resume();
        SetState(STATE.LOBBY);
    }

    void OnContinueRunning()
    {
        Debug.Log("TomInGameManager_OnContinueRunning++++++++++++++++++");
        SetState(STATE.PLAYING);
        // The state goes back to PLAYING before the runner revives, so Update's playing branch
        // runs again.
        m_runner.Revival();
    }

    /// <summary>
    /// The duration is the base for the first use plus delta times (count - 1), measured from the
    /// first use's start time. With base 10, delta 5 and a third use, the end is start + 10 + 5*2 =
    /// start + 20. The runner gets the seconds left, end minus now.
    /// </summary>
    void OnMegaHeadStart(Item objItem, long lUseCount)
    {
        Debug.Log("TomInGameManager_OnMegaHeadStart++++++++++++++++++");
        m_megaHeadUseCount++;

        if (m_megaHeadUseCount == 1)
        {
            m_megaHeadStartItemStartTime = Time.time;
        }

        float duration = 0f;
        if (m_megaHeadUseCount > 0)
        {
            duration += EtcConfigManager.Instance.GetFloat("MegaHeadStartDuration_Base");
        }

        if (m_megaHeadUseCount > 1)
        {
            duration += EtcConfigManager.Instance.GetFloat("MegaHeadStartDuration_Delta") * (m_megaHeadUseCount - 1);
        }

        m_megaHeadStartItemEndTime = m_megaHeadStartItemStartTime + duration;

        m_runner.OnMegaHeadStart(m_megaHeadStartItemEndTime - Time.time);
    }

    public override void StartGame()
    {
        Debug.Log("TomInGameManager_StartGame++++++++++++++++++");
        // Clears the mega head start and play time, so nothing left from the previous run expires
        // or counts in this one.
        m_megaHeadStartItemStartTime = 0f;
        m_megaHeadStartItemEndTime = 0f;
        m_megaHeadUseCount = 0;
        
        m_StartGameTime = 0;
				
        m_friend.gameObject.SetActive(false);
        // The state passes through START_INGAME before PLAYING, and this object is activated
        // between the two.
        SetState(STATE.START_INGAME);
        gameObject.SetActive(true);
        SetState(STATE.PLAYING);
 		
		InitRunner();
        
        m_friendsRecord.Clear();
    }
	void OnUIStartUsingCharacterModels()
	{
        Debug.Log("TomInGameManager_OnUIStartUsingCharacterModels++++++++++++++++++");
        // Releases the runner and friend models while the UI uses character models; the end
        // handler reloads only the runner, and the friend gets a model again through AttachToy or
        // InitFriend.
        m_runner.ReleaseModel();
		m_friend.ReleaseModel();
	}

	void OnUIEndUsingCharacterModels()
	{
        Debug.Log("TomInGameManager_OnUIEndUsingCharacterModels++++++++++++++++++");
        InitRunner();
	}

	void InitRunner()
	{
        Debug.Log("TomInGameManager_InitRunner++++++++++++++++++");
        // Every acquire passes this manager as owner, and ReleaseCharacterModel and
        // ReleaseToyModel pass the same owner back.
        GameObject runnerObject = ResourceManager.Instance.AcquireGameCharacterModel(this, MyInfo.Instance.CurrentCharacterID, MyInfo.Instance.CurrentCostumeID);
		m_runner.InitModel(runnerObject, MyInfo.Instance.CurrentCharacterID, MyInfo.Instance.CurrentCostumeID);

        GameObject vehicleObject = ResourceManager.Instance.AcquireGameVehicleModel(this, MyInfo.Instance.CurrentVehicleID, 0);    
		// The vehicle ability values read by the CanCurrentVehicle getters and
		// GetCurrentVehicleTrailType are reset each time a vehicle is loaded.
		m_vehicleCanSuperJump = false;
		m_vehicleCanDoubleJujmp = false;
		m_vehicleCanGlide = false;
		m_vehicleTrailType = 0;	

        VehicleInventory.Instance.GetVehicleState(MyInfo.Instance.CurrentVehicleID);

        m_runner.InitBoard(vehicleObject);
    }

    public bool CanCurrentVehicleSuperJump()
    {
        return m_vehicleCanSuperJump;
    }

    public bool CanCurrentVehicleDoubleJump()
    {
        return m_vehicleCanDoubleJujmp;
    }

    public bool CanCurrentVehicleGlide()
    {
        return m_vehicleCanGlide;
    }

    public int GetCurrentVehicleTrailType()
    {
        return m_vehicleTrailType;
    }

    void InitFriend(int friendCharacterID, int costumeID)
    {
        Debug.Log("TomInGameManager_InitFriend++++++++++++++++++");
        m_friend.gameObject.SetActive(true);
        // The friend is placed the same way ToyRunning places it: 50 units ahead of the runner in
        // platform z.
        GameObject friendObject = ResourceManager.Instance.AcquireGameCharacterModel(this, friendCharacterID, costumeID);
        m_friend.InitModel(friendObject, friendCharacterID, costumeID);
		m_friend.SetFriendAndStartRunning(m_runner.GetPlatformPos().z + 50f);       
    }

    public void ReleaseCharacterModel(GameObject r)
    {
        ResourceManager.Instance.ReleaseCharacterModel(this, r);
    }

    public void ReleaseToyModel(GameObject r)
    {
        ResourceManager.Instance.ReleaseToyModel(this, r);
    }
    
    public override void EndGame()
    {
        Debug.Log("TomInGameManager_EndGame++++++++++++++++++");
        SetState(STATE.GAME_END);
    }

    public override void Pause(bool pause)
    {
        Debug.Log("TomInGameManager_Pause++++++++++++++++++");
        if (pause)
            InGameTimeManager.Instance.Pause();
        else
            InGameTimeManager.Instance.Resume();
    }

    public override void AddScore(float s)
    {
        gameUIManager.AddRunningScore(s);

    }

    public void OnGettingCoin()
    {
        gameUIManager.ObtainCoin();
    }

    public void OnGettingBigCoin()
    {
        // A big coin goes through the same ObtainCoin call as an ordinary coin.
        gameUIManager.ObtainCoin();
    }

    public void OnNearMiss()
    {
        gameUIManager.OnNearMiss();
    }

    public float OnGettingItem(int type)
    {
        Debug.Log("TomInGameManager_OnGettingItem++++++++++++++++++");
        return 0f;
    }


    public void OnGettingLetter()
    {
        gameUIManager.ObtainLetter();
    }

    public bool IsDailyItemAvailable()
    {
        return GameDataManager.Instance.CanGenerateWeeklyEventItem();
    }

    public string GetDailyItemLetter()
    {
        return DailyMissionDataManager.Instance.NextDailyMissionLetter();
    }

    public bool IsWeeklyHuntAvailable()
    {
        // The weekly hunt stays available until WeeklyEventManager reports it done.
        return !WeeklyEventManager.Instance.IsDone;
    }

    public void OnExpireRunningItem(int nID)
    {
        m_runner.OnExpireRunningItem(nID);
    }

    public bool RunningItemValidity(int nID)
    {
        return GameDataManager.Instance.RunningItemValidity(nID);
    }

    public float RunningItemDuration(int nID)
    {
        return GameDataManager.Instance.GetInstantItemDuration(nID);
    }

    public void TryRide()
    {
        Debug.Log("TomInGameManager_TryRide++++++++++++++++++");
        // When GameDataManager refuses the ride, the running UI is told through UseDisableVehicle
        // and the runner does not board.
        if (GameDataManager.Instance.TryRide())
            m_runner.RideBoard(true);
        else
            GameUIManager.Instance.i_objRunningUI.UseDisableVehicle();
    }

    public void CancelRide()
    {
        Debug.Log("TomInGameManager_CancelRide++++++++++++++++++");
        // Cancels the vehicle running item in the UI before the runner gets off the board.
        gameUIManager.CancelRunningItem((int)tangent.callerel.item.ITEM_HARDKOTED_ID.T_VEHICLE);
        m_runner.RideBoard(false);
    }

    public void OnCharacterDead(TomRunnerController runner)
    {
        Debug.Log("TomInGameManager_OnCharacterDead++++++++++++++++++");
        // Will_ToAndroid.GameOver is called for any runner passed in; the UI death handling and
        // the pitch and time scale reset to 1 happen only for this manager's own runner.
        Will_ToAndroid.GameOver();

        if (runner == m_runner)
        {
            gameUIManager.OnTomDead();
            SoundManager.Instance.ChangePitch(1.0f);
            InGameTimeManager.Instance.SetTimeScale(1f);
        }
    }

    /// <summary>
    /// INITIALIZED and LOBBY share the lobby setup: a 30 fps cap, the lobby camera and a hidden
    /// friend. START_INGAME attaches the toy, sets the frame rate to -1 (the platform default),
    /// hides the ad diamond and plays the start sound. Other states change nothing here.
    /// </summary>
    void OnStateChanged(STATE state)
    {
        Debug.Log("TomInGameManager_OnStateChanged++++++++++++++++++");
        switch(state)
        {
            case STATE.INITIALIZED:
            case STATE.LOBBY:
                Application.targetFrameRate = 30;
                PlayAnimation("EffectCancel", 0f);
                PlayAnimation("CameraLobby", 0f);
                m_friend.gameObject.SetActive(false);
                break;
            case STATE.START_INGAME:
				AttachToy();
                Application.targetFrameRate = -1;
                PlayAnimation("CameraLobby", 0f);
				m_adDiamond.gameObject.SetActive(false);
                SoundManager.Instance.PlayEffect(SoundManager.EFFECT.Start);
                break;
        }
    }

    bool listeningEnable = true;

    void OnVoiceRecordStarted()
    {
        Debug.Log("TomInGameManager_++++++++++++++++++");
        if (listeningEnable)
        {
            // Records that this handler set the focus, so the stop handler undoes only a focus it
            // set.
            focused = true;
            m_runner.SetFocus(true);
        }
    }
    
    void OnVoiceRecordStopped()
    {
        Debug.Log("TomInGameManager_OnVoiceRecordStopped++++++++++++++++++");
        if (focused)
        {
            m_runner.SetFocus(false);
        }

        focused = false;
    }

    void OnVoiceReplayStarted()
    {
        Debug.Log("TomInGameManager_OnVoiceReplayStarted++++++++++++++++++");
        // A replay first ends any recording focus; speaking starts only when listening is on, but
        // OnVoiceReplayFinished always clears it.
        OnVoiceRecordStopped();
        
        if (listeningEnable)
            m_runner.SetSpeaking(true);
    }

    void OnVoiceReplayFinished()
    {
        Debug.Log("TomInGameManager_OnVoiceReplayFinished++++++++++++++++++");
        m_runner.SetSpeaking(false);
    }

    /// <summary>
    /// Turns platform x into a lane with cut-offs at -0.5 and 0.5: -0.7 is left, 0.2 is center, and
    /// exactly 0.5 falls to right.
    /// </summary>
    USERTASK_RUNNING_LANE_TYPE Convert(float x)
    {
        Debug.Log("TomInGameManager_Convert++++++++++++++++++");
        if (x < -0.5f)
            return USERTASK_RUNNING_LANE_TYPE.AT_LANE_LEFT;
        else if (x < 0.5f)
            return USERTASK_RUNNING_LANE_TYPE.AT_LANE_CENTER;
        else
            return USERTASK_RUNNING_LANE_TYPE.AT_LANE_RIGHT;
    }

    public void NotifyTaskManager_OnJump(float x)
    {
        Debug.Log("TomInGameManager_NotifyTaskManager_OnJump++++++++++++++++++");
        taskManager.OnJump(Convert(x));
    }

    public void NotifyTaskManager_OnJumpOver(TomInGameObject.TYPE type)
    {
        Debug.Log("TomInGameManager_NotifyTaskManager_OnJumpOver++++++++++++++++++");
        taskManager.OnJumpOver(Convert(type));
    }

    public void NotifyTaskManager_OnRoll(float x)
    {
        Debug.Log("TomInGameManager_NotifyTaskManager_OnRoll++++++++++++++++++");
        taskManager.OnRoll(Convert(x));
    }

    public void NotifyTaskManager_OnBump(float x, TomInGameObject.TYPE type)
    {
        Debug.Log("TomInGameManager_NotifyTaskManager_OnBump++++++++++++++++++");
        taskManager.OnBump(Convert(x), Convert(type));
    }

    /// <summary>
    /// The obstacle kind a task names: buses, benches, barriers to jump, barriers to roll under, the rest fences.
    /// </summary>
    USERTASK_ACTION_TARGET_TYPE Convert(TomInGameObject.TYPE type)
    {
        switch (type)
        {
            case TomInGameObject.TYPE.Bus: case TomInGameObject.TYPE.OldBus: case TomInGameObject.TYPE.ShiftBus: case TomInGameObject.TYPE.BusStatic:
                return USERTASK_ACTION_TARGET_TYPE.OBSTACLE_BUS;
            case TomInGameObject.TYPE.LongBench: case TomInGameObject.TYPE.LongBenchJumpCoin:
                return USERTASK_ACTION_TARGET_TYPE.OBSTACLE_BENCH;
            case TomInGameObject.TYPE.JumpObstacle:
                return USERTASK_ACTION_TARGET_TYPE.OBSTACLE_JUMP_BARRIER;
            case TomInGameObject.TYPE.SlideObstacle: case TomInGameObject.TYPE.SlideObstacle2:
                return USERTASK_ACTION_TARGET_TYPE.OBSTACLE_SLIDE_BARRIER;
            default:
                return USERTASK_ACTION_TARGET_TYPE.OBSTACLE_FENCE;
        }
    }

    /// <summary>
    /// Drops 30 coins 5 to 15 units ahead of the tagged position plus up to one unit of random
    /// offset. Each is launched up and forward with a random spread and magnetized to the runner,
    /// and all 30 are credited to the task manager at once.
    /// </summary>
    public void OnTagged(Vector3 platformPos)
    {
        Debug.Log("TomInGameManager_OnTagged++++++++++++++++++");
        const int coinCount = 30;
        for (int i = 0; i < coinCount; i++)
        {
            PatternItemData itemData = PatternItemDataManager.Instance.GetPatternItemData(TomInGameObject.TYPE.Coin.ToString());
            TomInGameItem coin = DynamicPlatform.Instance.AddItem(itemData, platformPos + Vector3.forward * UnityEngine.Random.Range(5f, 15f) + UnityEngine.Random.insideUnitSphere, TomInGameObject.TYPE.Coin).GetComponent<TomInGameItem>();
            coin.AddForce(UnityEngine.Random.insideUnitSphere * 3f + Vector3.up * 5f + Vector3.forward * 10f);
            coin.SetMagnetized(m_runner.transform, Vector3.zero);
        }
        UserTaskManager.Instance.OnObtainFriendCoin(coinCount);
    }

    public void OnStartPocket()
    {
        Debug.Log("TomInGameManager_OnStartPocket++++++++++++++++++");
        gameUIManager.OnStartGoldPocket();
    }

    public void SetGoldPocketState(bool isGoldPocket)
    {
        // Stores the gold pocket flag in the shared running data.
        GameDataManager.Instance.RunningData.isGoldPocket = isGoldPocket;
    }
}
