using System.Collections.Generic;
using UnityEngine;
using tangent.callerel.item;
using tangent.callerel.resource;
using tangent.callerel.sound;
using tangent.callerel.ui.game;

/// <summary>
/// The runner. It moves in track space (x the lane, y the height, z the distance along the track)
/// and is placed on the bent track through DynamicPlatform every step. The player's runner also
/// streams the track, drives the camera, earns the score and meets what the patterns placed;
/// TomFriendController reuses the same motion and keeps distanceGap ahead of the player.
/// There is no physics and no animation event here: jumps, rolls and hits are worked out from the
/// track positions of the placed objects.
/// </summary>
public class TomRunnerController : MonoBehaviour
{
	public enum JUMPTYPE
	{
		NONE,
		NORMAL,
		SHOES,
		POGO,
		SPECIAL
	}

	public enum MovingType
	{
		Normal,
		// Held in place for a moment, as after a revival.
		Delay
	}

	/// <summary>
	/// Lateral move from one lane to another over a fixed time.
	/// </summary>
	public class SideMoveData
	{
		private float m_startX;

		private float m_targetX;

		private float m_elapsed;

		private float m_duration;

		private bool m_transitioning;

		public void Move(float currentX, float targetX, float duration)
		{
			m_startX = currentX;
			m_targetX = targetX;
			m_elapsed = 0f;
			m_duration = duration;
			m_transitioning = true;
		}

		public bool IsTransitioning()
		{
			return m_transitioning;
		}

		public float GetTargetX()
		{
			return m_targetX;
		}

		public float GetStartX()
		{
			return m_startX;
		}

		/// <summary>
		/// Returns the lateral position after dt seconds.
		/// </summary>
		public float Update(float dt)
		{
			if (!m_transitioning)
			{
				return m_targetX;
			}
			m_elapsed += dt;
			float t = (m_duration > 0f) ? Mathf.Clamp01(m_elapsed / m_duration) : 1f;
			if (t >= 1f)
			{
				m_transitioning = false;
			}
			return Mathf.Lerp(m_startX, m_targetX, t);
		}

		public void Reset(float x)
		{
			m_startX = (m_targetX = x);
			m_elapsed = 0f;
			m_transitioning = false;
		}
	}

	/// <summary>
	/// What CheckCollision found; collider is null when the way is clear.
	/// </summary>
	public struct CollisionHit
	{
		public Collider collider;
	}

	private enum ObstacleKind
	{
		None,
		// Cleared by a jump.
		Low,
		// Passed under by a roll.
		High,
		// Passed only from above, or stood on.
		Solid,
		// A ramp up to a bus roof.
		Slope
	}

	public static float sphereRadius = 0.5f;

	private const float gravityAcceleration = 9.81f;

	private const float sideMoveDuration = 0.15f;

	private const float fastDropSpeed = 40f;

	private const float flyingRiseSpeed = 15f;

	private const float megaHeadStartSpeedScale = 2f;

	private const float lowObstacleHeight = 1f;

	private const float highObstacleHeight = 4f;

	private const float benchHeight = 2f;

	private const float benchHalfLength = 4f;

	private const float thinHalfLength = 0.5f;

	private const float wallHeight = 10f;

	// Half a lane: a lane x closer than this counts as the same lane.
	private const float laneHalfWidth = 0.5f;

	private const float bodyHeight = 1f;

	private const float itemReach = 1.5f;

	private const float magnetRange = 30f;

	private const float nearMissTime = 0.3f;

	private const float reviveDelay = 1f;

	private const float reviveGraceTime = 3f;

	private const float crashGraceTime = 1f;

	// Speed in track units per second, and its ratio to the starting speed.
	public float moveSpeed;

	public float speedRatio = 1f;

	public bool running;

	public bool isDead;

	public bool isStartRun;

	// Standing on anything, the track or the top of an object.
	public bool isGrounded = true;

	// Standing on the track itself.
	public bool isOnTheGround = true;

	// Dropping fast after Down in the air.
	public bool isGoingDown;

	public MovingType m_movingType;

	public GoldPocketController m_GoldPocketController;

	public bool isTouchDelay;

	public float stepOffset = 0.3f;

	protected Vector3 platformPos;

	// Friend mode: how far ahead of the player this runner keeps.
	protected float distanceGap;

	// The track's up at the runner, in world space.
	protected Vector3 gravity = Vector3.up;

	// What the runner stands on: the track piece, or the bus, bench or slope under it.
	protected TomInGameObject m_footholdObject;

	protected SideMoveData m_sideMoveData = new SideMoveData();

	protected TomInGameManager gameManager
	{
		get
		{
			return (TomInGameManager)InGameManager.Instance;
		}
	}

	private bool isPlayer
	{
		get
		{
			return gameManager != null && gameManager.m_runner == this;
		}
	}

	public bool IsGoldPocket
	{
		get
		{
			return m_isGoldPocket;
		}
	}

	private JUMPTYPE m_jumpType;

	private float m_verticalSpeed;

	private bool m_isRolling;

	private float m_rollTimer;

	private bool m_rollOnLanding;

	private bool m_doubleJumped;

	private float m_lastSpecialJumpTime = -1f;

	private float m_delayTimer;

	private float m_graceTimer;

	private int m_lastLane;

	private float m_lastLaneChangeTime = -1f;

	private bool m_isGoldPocket;

	private float m_goldPocketTimer;

	private bool m_isMegaHeadStart;

	private bool m_isRiding;

	private HashSet<int> m_runningItems = new HashSet<int>();

	private PlatformNode m_platform;

	private TomInGameObject m_killer;

	// The obstacle just bumped, passed by until the runner is back in its lane.
	private TomInGameObject m_bumpedObject;

	private GameObject m_model;

	private bool m_modelIsToy;

	private GameObject m_board;

	private Animator m_animator;

	private List<TomInGameObject> m_nearObjects = new List<TomInGameObject>();

	protected virtual void Awake()
	{
		m_animator = GetComponentInChildren<Animator>();
	}

	private void OnStateChanged(InGameManager.STATE state)
	{
		switch (state)
		{
		case InGameManager.STATE.INITIALIZED:
		case InGameManager.STATE.LOBBY:
		case InGameManager.STATE.START_INGAME:
			Init();
			break;
		case InGameManager.STATE.PLAYING:
			// After a death the continue revives the runner through Revival instead.
			if (!running && !isDead)
			{
				StartRun();
			}
			break;
		}
	}

	/// <summary>
	/// Back to the start of the track, standing in the centre lane with no item running.
	/// </summary>
	public void Init()
	{
		platformPos = Vector3.zero;
		moveSpeed = GetSpeed(0f);
		speedRatio = 1f;
		running = false;
		isDead = false;
		isStartRun = false;
		isGrounded = true;
		isOnTheGround = true;
		isGoingDown = false;
		isTouchDelay = false;
		m_movingType = MovingType.Normal;
		m_jumpType = JUMPTYPE.NONE;
		m_verticalSpeed = 0f;
		m_isRolling = false;
		m_rollOnLanding = false;
		m_doubleJumped = false;
		m_lastSpecialJumpTime = -1f;
		m_delayTimer = 0f;
		m_graceTimer = 0f;
		m_lastLane = 0;
		m_lastLaneChangeTime = -1f;
		m_isMegaHeadStart = false;
		m_runningItems.Clear();
		m_killer = null;
		m_bumpedObject = null;
		m_footholdObject = null;
		m_sideMoveData.Reset(0f);
		if (m_isGoldPocket)
		{
			m_isGoldPocket = false;
			gameManager.SetGoldPocketState(false);
		}
		if (m_isRiding)
		{
			RideBoard(false);
		}
		UpdateTransform();
		PlayAnimation("Idle");
	}

	public void StartRun()
	{
		running = true;
		isStartRun = true;
		isDead = false;
		UpdateTransform();
		if (isPlayer && TomInGameCamera.Instance != null)
		{
			TomInGameCamera.Instance.Init();
		}
		PlayAnimation("Run");
	}

	/// <summary>
	/// One step of the run: forward by the speed, sideways toward the target lane, up or down
	/// under gravity, then the placed objects, the track, the camera and the score.
	/// </summary>
	protected virtual void FixedUpdate()
	{
		if (!running || isDead || gameManager == null || gameManager.GetState() != InGameManager.STATE.PLAYING)
		{
			return;
		}
		float dt = Time.deltaTime;
		Vector3 prevPos = platformPos;

		if (m_graceTimer > 0f)
		{
			m_graceTimer -= dt;
		}

		if (m_movingType == MovingType.Delay)
		{
			m_delayTimer -= dt;
			if (m_delayTimer <= 0f)
			{
				m_movingType = MovingType.Normal;
				isTouchDelay = false;
			}
		}
		else
		{
			moveSpeed = GetSpeed(platformPos.z);
			if (m_isMegaHeadStart)
			{
				moveSpeed *= megaHeadStartSpeedScale;
			}
			if (isPlayer)
			{
				platformPos.z += moveSpeed * dt;
			}
			else
			{
				// Friend mode: closes on the point distanceGap ahead of the player, never running
				// backward.
				float targetZ = gameManager.m_runner.GetPlatformPos().z + distanceGap;
				float speed = Mathf.Max(0f, gameManager.m_runner.moveSpeed + (targetZ - platformPos.z) * 5f);
				platformPos.z = Mathf.Min(platformPos.z + speed * dt, Mathf.Max(targetZ, platformPos.z));
			}
			TomInGameConfig.Config config = TomInGameConfig.config;
			speedRatio = (config != null && config.initSpeed > 0f) ? (moveSpeed / config.initSpeed) : 1f;
		}

		platformPos.x = m_sideMoveData.Update(dt);

		CollectNearObjects(platformPos.z - Bus.carLength * 2f, platformPos.z + Bus.carLength * 2f);
		UpdateVertical(dt);

		if (m_isRolling)
		{
			m_rollTimer -= dt;
			if (m_rollTimer <= 0f)
			{
				m_isRolling = false;
				PlayAnimation("Run");
			}
		}

		if (!CheckObstacles(prevPos))
		{
			return;
		}

		UpdateTransform();

		if (isPlayer)
		{
			if (m_isGoldPocket)
			{
				m_goldPocketTimer -= dt;
				if (m_goldPocketTimer <= 0f)
				{
					EndGoldPocket();
				}
			}
			CheckItems(platformPos.z - prevPos.z);
			DynamicPlatform.Instance.UpdatePlayerPosition(platformPos);
			if (TomInGameCamera.Instance != null)
			{
				TomInGameCamera.Instance.SetInGameCenter(m_inGameCenter, base.transform.rotation);
				TomInGameCamera.Instance.UpdateCameraBase();
			}
			gameManager.AddScore(platformPos.z - prevPos.z);
		}
	}

	private Vector3 m_inGameCenter;

	/// <summary>
	/// Places the runner on the track from platformPos and takes the track's up there as its
	/// gravity.
	/// </summary>
	private void UpdateTransform()
	{
		if (DynamicPlatform.Instance == null)
		{
			return;
		}
		Vector3 worldPos;
		Vector3 forward;
		Vector3 up;
		Vector3 right;
		Vector3 center;
		PlatformNode node = DynamicPlatform.Instance.Convert(platformPos, out worldPos, out forward, out up, out right, out center);
		base.transform.position = worldPos;
		if (node != null)
		{
			m_platform = node;
			gravity = up;
			m_inGameCenter = center;
			base.transform.rotation = Quaternion.LookRotation(forward, up);
		}
	}

	private bool isFlying
	{
		get
		{
			return m_isMegaHeadStart || IsItemOn((int)ITEM_PREDEFINED_ID.T_INVINCIBILITY);
		}
	}

	/// <summary>
	/// Flying holds the jetpack height; otherwise gravity pulls toward the ground under the runner,
	/// which may be the track or the top of a bus, bench or slope.
	/// </summary>
	private void UpdateVertical(float dt)
	{
		TomInGameObject support;
		float ground = GetGroundHeight(platformPos.x, platformPos.z, out support);
		if (isFlying)
		{
			platformPos.y = Mathf.MoveTowards(platformPos.y, TomInGameConfig.config.jetpackJumpHeight, flyingRiseSpeed * dt);
			m_verticalSpeed = 0f;
			isGrounded = false;
			isOnTheGround = false;
			isGoingDown = false;
			m_isRolling = false;
			m_footholdObject = null;
			return;
		}
		if (isGrounded)
		{
			if (ground > platformPos.y)
			{
				// Steps up a ramp or a low edge; a higher edge is a wall and is met in
				// CheckObstacles.
				if ((support != null && GetKind(support) == ObstacleKind.Slope) || ground - platformPos.y <= stepOffset)
				{
					platformPos.y = ground;
				}
			}
			else if (ground < platformPos.y - 0.01f)
			{
				// Ran off the edge of a roof.
				isGrounded = false;
				m_jumpType = JUMPTYPE.NONE;
			}
			else
			{
				platformPos.y = ground;
			}
		}
		if (!isGrounded)
		{
			m_verticalSpeed -= GetGravityAcceleration() * dt;
			platformPos.y += m_verticalSpeed * dt;
			if (platformPos.y <= ground && m_verticalSpeed <= 0f)
			{
				platformPos.y = ground;
				Land();
			}
		}
		m_footholdObject = isGrounded ? (support != null ? support : m_platform) : null;
		isOnTheGround = isGrounded && support == null;
	}

	private void Land()
	{
		isGrounded = true;
		isGoingDown = false;
		m_verticalSpeed = 0f;
		m_doubleJumped = false;
		if (m_jumpType == JUMPTYPE.SPECIAL)
		{
			SpecialJumpEnd();
		}
		m_jumpType = JUMPTYPE.NONE;
		if (m_rollOnLanding)
		{
			m_rollOnLanding = false;
			StartRoll();
		}
		else
		{
			PlayAnimation("Run");
		}
	}

	private float GetGravityAcceleration()
	{
		return gravityAcceleration * TomInGameConfig.config.gravityScale;
	}

	/// <summary>
	/// Height of what stands under lane x at distance z: 0 for the track, or the top of a bus,
	/// bench or slope there.
	/// </summary>
	private float GetGroundHeight(float x, float z, out TomInGameObject support)
	{
		float height = 0f;
		support = null;
		for (int i = 0; i < m_nearObjects.Count; i++)
		{
			TomInGameObject o = m_nearObjects[i];
			ObstacleKind kind = GetKind(o);
			if (kind != ObstacleKind.Solid && kind != ObstacleKind.Slope && !(kind == ObstacleKind.Low && GetHalfLength(o) > thinHalfLength))
			{
				continue;
			}
			Vector3 p = o.GetPlatformPos();
			float half = GetHalfLength(o);
			if (Mathf.Abs(x - p.x) >= laneHalfWidth || z < p.z - half || z > p.z + half)
			{
				continue;
			}
			float top = p.y + GetHeight(o);
			if (kind == ObstacleKind.Slope)
			{
				top = p.y + GetHeight(o) * Mathf.Clamp01((z - (p.z - half)) / (half * 2f));
			}
			if (top > height && top < wallHeight)
			{
				height = top;
				support = o;
			}
		}
		return height;
	}

	/// <summary>
	/// Meets the obstacles the patterns placed. A jump clears a low one, a roll passes under a high
	/// one, and a top can be landed on; running into the rest kills, moving sideways into one
	/// bumps back. Returns false when the runner died.
	/// </summary>
	private bool CheckObstacles(Vector3 prevPos)
	{
		if (isFlying)
		{
			return true;
		}
		if (!m_sideMoveData.IsTransitioning())
		{
			m_bumpedObject = null;
		}
		for (int i = 0; i < m_nearObjects.Count; i++)
		{
			TomInGameObject o = m_nearObjects[i];
			ObstacleKind kind = GetKind(o);
			if (kind == ObstacleKind.None || kind == ObstacleKind.Slope || o == m_bumpedObject)
			{
				continue;
			}
			Vector3 p = o.GetPlatformPos();
			float half = GetHalfLength(o);
			float front = p.z - half;
			float back = p.z + half;
			bool inLane = Mathf.Abs(platformPos.x - p.x) < laneHalfWidth;
			bool wasInLane = Mathf.Abs(prevPos.x - p.x) < laneHalfWidth;
			float top = p.y + GetHeight(o);

			// Near miss: the runner left this lane just before reaching the obstacle.
			if (!inLane && prevPos.z + sphereRadius < front && platformPos.z + sphereRadius >= front)
			{
				if (isPlayer && m_lastLane == Mathf.RoundToInt(p.x) && m_lastLaneChangeTime >= 0f && Time.time - m_lastLaneChangeTime < nearMissTime)
				{
					gameManager.OnNearMiss();
				}
				continue;
			}
			if (!inLane)
			{
				continue;
			}
			bool zOverlap = prevPos.z - sphereRadius <= back && platformPos.z + sphereRadius >= front;
			if (!zOverlap)
			{
				continue;
			}
			bool clear = platformPos.y >= top - 0.01f;
			if (kind == ObstacleKind.High && m_isRolling && platformPos.y < lowObstacleHeight)
			{
				clear = true;
			}
			if (clear)
			{
				// Jumped over it: counted once, as the runner passes its middle in the air.
				if (isPlayer && !isGrounded && (kind == ObstacleKind.Low || kind == ObstacleKind.High) && prevPos.z < p.z && platformPos.z >= p.z)
				{
					gameManager.NotifyTaskManager_OnJumpOver(GetObjectType(o));
				}
				continue;
			}
			if (m_graceTimer > 0f)
			{
				continue;
			}
			if (!wasInLane && m_sideMoveData.IsTransitioning())
			{
				Bump(o);
				continue;
			}
			if (m_isRiding)
			{
				// The board takes the crash instead of the runner.
				gameManager.CancelRide();
				o.StartDestroying();
				o.Despawn();
				m_graceTimer = crashGraceTime;
				continue;
			}
			Die(o);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Moving sideways into an obstacle pushes the runner back to the lane it came from.
	/// </summary>
	private void Bump(TomInGameObject o)
	{
		m_bumpedObject = o;
		float backX = m_sideMoveData.GetStartX();
		m_sideMoveData.Move(platformPos.x, backX, sideMoveDuration);
		platformPos.x = m_sideMoveData.Update(0f);
		PlayAnimation("Bump");
		if (isPlayer)
		{
			gameManager.ShakeCamera(0.2f, Vector3.one * 0.1f);
			gameManager.NotifyTaskManager_OnBump(platformPos.x, GetObjectType(o));
		}
	}

	private void Die(TomInGameObject killer)
	{
		isDead = true;
		running = false;
		m_killer = killer;
		m_isRolling = false;
		m_verticalSpeed = 0f;
		UpdateTransform();
		PlayAnimation("Dead");
		if (isPlayer)
		{
			gameManager.ShakeCamera(0.3f, Vector3.one * 0.2f);
			gameManager.EndGame();
		}
		gameManager.OnCharacterDead(this);
	}

	/// <summary>
	/// Picks up the items within reach of the body, and draws coins in while the magnet runs.
	/// </summary>
	private void CheckItems(float dz)
	{
		Vector3 center = base.transform.position + gravity * bodyHeight;
		Vector3 forward = base.transform.forward;
		Vector3 right = base.transform.right;
		bool magnet = IsItemOn((int)ITEM_PREDEFINED_ID.T_VACCUM_CLEANER);
		TomInGameItem[] items = TomInGameItem.m_items.ToArray();
		for (int i = 0; i < items.Length; i++)
		{
			TomInGameItem item = items[i];
			if (item == null || !item.IsActiveItem || !item.gameObject.activeInHierarchy)
			{
				continue;
			}
			Vector3 d = item.transform.position - center;
			float f = Vector3.Dot(d, forward);
			float s = Vector3.Dot(d, right);
			float u = Vector3.Dot(d, gravity);
			TomInGameObject.TYPE type = GetObjectType(item);
			if (f >= -(dz + itemReach) && f <= itemReach && Mathf.Abs(s) <= itemReach && Mathf.Abs(u) <= itemReach)
			{
				GetItem(item, type);
			}
			else if (magnet && (type == TomInGameObject.TYPE.Coin || type == TomInGameObject.TYPE.BigCoin) && f >= 0f && f <= magnetRange && Mathf.Abs(s) <= magnetRange * 0.5f)
			{
				item.SetMagnetized(base.transform, Vector3.up * bodyHeight);
			}
		}
	}

	private void GetItem(TomInGameItem item, TomInGameObject.TYPE type)
	{
		switch (type)
		{
		case TomInGameObject.TYPE.Coin:
			gameManager.OnGettingCoin();
			SoundManager.Instance.PlayEffect(SoundManager.EFFECT.Coin);
			break;
		case TomInGameObject.TYPE.BigCoin:
			gameManager.OnGettingBigCoin();
			SoundManager.Instance.PlayEffect(SoundManager.EFFECT.Coin);
			break;
		case TomInGameObject.TYPE.CashItem:
			GameUIManager.Instance.ObtainSpecialCoin();
			break;
		case TomInGameObject.TYPE.DailyItem:
			gameManager.OnGettingLetter();
			break;
		case TomInGameObject.TYPE.WeeklyItem:
			GameUIManager.Instance.ObtainItem(ITEM_PREDEFINED_ID.WEEKLY);
			break;
		case TomInGameObject.TYPE.Magnet:
			StartRunningItem(ITEM_PREDEFINED_ID.T_VACCUM_CLEANER);
			break;
		case TomInGameObject.TYPE.Shoes:
			StartRunningItem(ITEM_PREDEFINED_ID.USE_SUPER_JUMP);
			break;
		case TomInGameObject.TYPE.DoubleScore:
			StartRunningItem(ITEM_PREDEFINED_ID.T_2X_SCORE);
			break;
		case TomInGameObject.TYPE.Jetpack:
			{
				bool wasFlying = IsItemOn((int)ITEM_PREDEFINED_ID.T_INVINCIBILITY);
				StartRunningItem(ITEM_PREDEFINED_ID.T_INVINCIBILITY);
				float duration = gameManager.RunningItemDuration((int)ITEM_PREDEFINED_ID.T_INVINCIBILITY);
				if (wasFlying)
				{
					DynamicPlatform.Instance.m_builder.UpdateJetpackDuration(duration);
				}
				else
				{
					DynamicPlatform.Instance.m_builder.AddSpecialCoinPattern(platformPos, TomInGameObject.TYPE.Jetpack, duration, null);
				}
				m_jumpType = JUMPTYPE.NONE;
				PlayAnimation("Jetpack");
			}
			break;
		case TomInGameObject.TYPE.Box:
		case TomInGameObject.TYPE.RandomBox:
		case TomInGameObject.TYPE.MysteryBox:
			GameUIManager.Instance.ObtainItem(ITEM_PREDEFINED_ID.B_COMMON_MYSTERYBOX);
			SoundManager.Instance.PlayEffect(SoundManager.EFFECT.BoxOpen);
			break;
		case TomInGameObject.TYPE.Spring:
			StartJump(JUMPTYPE.POGO, TomInGameConfig.config.pogoJumpHeight);
			DynamicPlatform.Instance.m_builder.AddSpecialCoinPattern(platformPos, TomInGameObject.TYPE.Spring, 0f, null);
			break;
		case TomInGameObject.TYPE.GoldPocket:
			if (m_isGoldPocket)
			{
				return;
			}
			StartGoldPocket();
			break;
		default:
			return;
		}
		float toughSeconds = gameManager.OnGettingItem((int)type);
		if (toughSeconds > m_graceTimer)
		{
			m_graceTimer = toughSeconds;
		}
		item.Disappear();
	}

	/// <summary>
	/// A timed item: the UI runs its gauge and reports the end through OnExpireRunningItem.
	/// </summary>
	private void StartRunningItem(ITEM_PREDEFINED_ID id)
	{
		GameUIManager.Instance.ObtainItem(id);
		m_runningItems.Add((int)id);
	}

	private bool IsItemOn(int id)
	{
		return m_runningItems.Contains(id) && gameManager.RunningItemValidity(id);
	}

	private void StartGoldPocket()
	{
		m_isGoldPocket = true;
		m_goldPocketTimer = TomInGameConfig.config.goldPocketTime;
		gameManager.SetGoldPocketState(true);
		gameManager.OnStartPocket();
		m_GoldPocketController.SetState(GoldPocketController.State.Tap);
	}

	private void EndGoldPocket()
	{
		m_isGoldPocket = false;
		gameManager.SetGoldPocketState(false);
		m_GoldPocketController.SetState(GoldPocketController.State.End);
	}

	/// <summary>
	/// Gathers the objects placed on the track pieces between minZ and maxZ: the obstacles are
	/// children of the piece they were placed on, with their track position in platformPos.
	/// </summary>
	private void CollectNearObjects(float minZ, float maxZ)
	{
		m_nearObjects.Clear();
		DynamicPlatform platform = DynamicPlatform.Instance;
		PlatformNode node = platform.GetNode(new Vector3(0f, 0f, minZ));
		if (node == null)
		{
			node = platform.TheOldest();
		}
		while (node != null && node.GetMin().z <= maxZ)
		{
			Transform t = node.transform;
			for (int i = 0; i < t.childCount; i++)
			{
				Transform child = t.GetChild(i);
				if (!child.gameObject.activeSelf)
				{
					continue;
				}
				TomInGameObject[] objs = child.gameObject.GetComponents<TomInGameObject>();
				if (objs.Length == 0 || objs[0] is TomInGameItem || objs[0] is PlatformNode)
				{
					continue;
				}
				TomInGameObject o = objs[0];
				float z = o.GetPlatformPos().z;
				if (z + Bus.carLength >= minZ && z - Bus.carLength <= maxZ && GetKind(o) != ObstacleKind.None)
				{
					m_nearObjects.Add(o);
				}
			}
			PlatformNode next = platform.GetNode(new Vector3(0f, 0f, node.GetMax().z + 0.01f));
			if (next == node)
			{
				break;
			}
			node = next;
		}
	}

	/// <summary>
	/// The object's own type; a blank object placed from the pool is known by its prefab name.
	/// </summary>
	private static TomInGameObject.TYPE GetObjectType(TomInGameObject o)
	{
		TomInGameObject.TYPE type = TomInGameObject.GetType(o);
		if (type == TomInGameObject.TYPE.None)
		{
			System.Enum.TryParse<TomInGameObject.TYPE>(o.name, out type);
		}
		return type;
	}

	private static ObstacleKind GetKind(TomInGameObject o)
	{
		switch (GetObjectType(o))
		{
		case TomInGameObject.TYPE.JumpObstacle:
		case TomInGameObject.TYPE.LongBench:
		case TomInGameObject.TYPE.LongBenchJumpCoin:
		case TomInGameObject.TYPE.FL:
		case TomInGameObject.TYPE.FR:
		case TomInGameObject.TYPE.FB:
		case TomInGameObject.TYPE.FB2:
			return ObstacleKind.Low;
		case TomInGameObject.TYPE.SlideObstacle:
		case TomInGameObject.TYPE.SlideObstacle2:
			return ObstacleKind.High;
		case TomInGameObject.TYPE.Bus:
		case TomInGameObject.TYPE.OldBus:
		case TomInGameObject.TYPE.ShiftBus:
		case TomInGameObject.TYPE.BusStatic:
		case TomInGameObject.TYPE.Fence3:
		case TomInGameObject.TYPE.FN:
		case TomInGameObject.TYPE.DropB:
		case TomInGameObject.TYPE.Pillar:
			return ObstacleKind.Solid;
		case TomInGameObject.TYPE.Slope:
			return ObstacleKind.Slope;
		}
		return ObstacleKind.None;
	}

	private static float GetHalfLength(TomInGameObject o)
	{
		switch (GetObjectType(o))
		{
		case TomInGameObject.TYPE.Bus:
		case TomInGameObject.TYPE.OldBus:
		case TomInGameObject.TYPE.ShiftBus:
		case TomInGameObject.TYPE.BusStatic:
		case TomInGameObject.TYPE.Slope:
			return Bus.carLength * 0.5f;
		case TomInGameObject.TYPE.LongBench:
		case TomInGameObject.TYPE.LongBenchJumpCoin:
			return benchHalfLength;
		}
		return thinHalfLength;
	}

	private static float GetHeight(TomInGameObject o)
	{
		switch (GetObjectType(o))
		{
		case TomInGameObject.TYPE.Bus:
		case TomInGameObject.TYPE.OldBus:
		case TomInGameObject.TYPE.ShiftBus:
		case TomInGameObject.TYPE.BusStatic:
		case TomInGameObject.TYPE.Slope:
			return Bus.carHeight;
		case TomInGameObject.TYPE.LongBench:
		case TomInGameObject.TYPE.LongBenchJumpCoin:
			return benchHeight;
		case TomInGameObject.TYPE.SlideObstacle:
		case TomInGameObject.TYPE.SlideObstacle2:
			return highObstacleHeight;
		case TomInGameObject.TYPE.Fence3:
		case TomInGameObject.TYPE.FN:
		case TomInGameObject.TYPE.DropB:
		case TomInGameObject.TYPE.Pillar:
			return wallHeight;
		}
		return lowObstacleHeight;
	}

	public JUMPTYPE GetJumpType()
	{
		return m_jumpType;
	}

	public Vector3 GetPlatformPos()
	{
		return platformPos;
	}

	public PlatformNode GetPlatform()
	{
		return m_platform;
	}

	public Vector3 GetGravity()
	{
		return gravity;
	}

	/// <summary>
	/// Speed at distance z: initSpeed, growing by speedIncreasePerDistance per unit up to
	/// finalSpeed. For example 20 + 0.01 * 500 = 25 at z 500.
	/// </summary>
	public float GetSpeed(float z)
	{
		TomInGameConfig.Config config = TomInGameConfig.config;
		if (config == null)
		{
			return 0f;
		}
		return Mathf.Clamp(config.initSpeed + z * config.speedIncreasePerDistance, config.initSpeed, config.finalSpeed);
	}

	/// <summary>
	/// Time in the air of a plain jump of jumpHeight: up and down again, 2 * sqrt(2h / g).
	/// </summary>
	public float CalculateJumpDuration()
	{
		return 2f * Mathf.Sqrt(2f * TomInGameConfig.config.jumpHeight / GetGravityAcceleration());
	}

	/// <summary>
	/// Where the runner will be when it reaches distance z at its present speed: true with that
	/// height while it is still in the air there, false with the ground height once it has landed.
	/// </summary>
	public bool GetNextPositionHeight(float z, out float height)
	{
		TomInGameObject support;
		float ground = GetGroundHeight(platformPos.x, z, out support);
		if (isFlying)
		{
			height = TomInGameConfig.config.jetpackJumpHeight;
			return true;
		}
		if (isGrounded || moveSpeed <= 0f)
		{
			height = ground;
			return false;
		}
		float t = (z - platformPos.z) / moveSpeed;
		float y = platformPos.y + m_verticalSpeed * t - 0.5f * GetGravityAcceleration() * t * t;
		if (y > ground)
		{
			height = y;
			return true;
		}
		height = ground;
		return false;
	}

	/// <summary>
	/// Looks along the world segment from from to to for an obstacle placed near the runner.
	/// </summary>
	protected CollisionHit CheckCollision(Vector3 from, Vector3 to)
	{
		CollisionHit hit = default(CollisionHit);
		CollectNearObjects(platformPos.z - Bus.carLength * 2f, platformPos.z + Bus.carLength * 2f);
		for (int i = 0; i < m_nearObjects.Count; i++)
		{
			TomInGameObject o = m_nearObjects[i];
			ObstacleKind kind = GetKind(o);
			if (kind == ObstacleKind.None)
			{
				continue;
			}
			Transform t = o.transform;
			Vector3 segment = to - from;
			float k = (segment.sqrMagnitude > 0f) ? Mathf.Clamp01(Vector3.Dot(t.position - from, segment) / segment.sqrMagnitude) : 0f;
			Vector3 d = from + segment * k - t.position;
			if (Mathf.Abs(Vector3.Dot(d, t.right)) <= DynamicPlatform.letralLineWidth * 0.5f + sphereRadius && Mathf.Abs(Vector3.Dot(d, t.forward)) <= GetHalfLength(o) + sphereRadius && Vector3.Dot(d, t.up) >= -sphereRadius && Vector3.Dot(d, t.up) <= GetHeight(o) + sphereRadius)
			{
				hit.collider = o.GetComponentInChildren<Collider>();
				if (hit.collider == null)
				{
					hit.collider = o.GetComponent<Collider>();
				}
				if (hit.collider != null)
				{
					return hit;
				}
			}
		}
		return hit;
	}

	protected void PlayAnimation(string anim)
	{
		if (m_animator != null)
		{
			m_animator.Play(anim, 0, 0f);
		}
	}

	private bool canControl
	{
		get
		{
			return running && !isDead && m_movingType != MovingType.Delay;
		}
	}

	public void Left()
	{
		MoveSide(-1f);
	}

	public void Right()
	{
		MoveSide(1f);
	}

	private void MoveSide(float dir)
	{
		if (!canControl)
		{
			return;
		}
		float targetX = Mathf.Clamp(m_sideMoveData.GetTargetX() + dir, DynamicPlatform.minLineX, DynamicPlatform.maxLineX);
		if (targetX == m_sideMoveData.GetTargetX())
		{
			return;
		}
		m_lastLane = Mathf.RoundToInt(platformPos.x);
		m_lastLaneChangeTime = Time.time;
		m_sideMoveData.Move(platformPos.x, targetX, sideMoveDuration);
		PlayAnimation(dir < 0f ? "Left" : "Right");
	}

	/// <summary>
	/// Jumps: higher with the shoes or a vehicle that super-jumps, now and then the special jump
	/// once its cool-down has passed, and a second jump in the air on a vehicle that double-jumps.
	/// </summary>
	public void Up()
	{
		if (!canControl || isFlying)
		{
			return;
		}
		TomInGameConfig.Config config = TomInGameConfig.config;
		if (!isGrounded)
		{
			if (m_isRiding && !m_doubleJumped && gameManager.CanCurrentVehicleDoubleJump())
			{
				m_doubleJumped = true;
				StartJump(JUMPTYPE.NORMAL, config.jumpHeight);
			}
			return;
		}
		if (IsItemOn((int)ITEM_PREDEFINED_ID.USE_SUPER_JUMP) || (m_isRiding && gameManager.CanCurrentVehicleSuperJump()))
		{
			StartJump(JUMPTYPE.SHOES, config.shoesJumpHeight);
		}
		else if (isPlayer && CanSpecialJump())
		{
			m_lastSpecialJumpTime = gameManager.m_StartGameTime;
			StartJump(JUMPTYPE.SPECIAL, config.shoesJumpHeight);
		}
		else
		{
			StartJump(JUMPTYPE.NORMAL, config.jumpHeight);
		}
	}

	/// <summary>
	/// The special jump waits specialJumpStartCoolTime into the run and specialJumpCoolTime after
	/// the last one, then comes with specialJumpPercent chance.
	/// </summary>
	private bool CanSpecialJump()
	{
		TomInGameConfig.Config config = TomInGameConfig.config;
		float playTime = gameManager.m_StartGameTime;
		if (playTime < config.specialJumpStartCoolTime)
		{
			return false;
		}
		if (m_lastSpecialJumpTime >= 0f && playTime - m_lastSpecialJumpTime < config.specialJumpCoolTime)
		{
			return false;
		}
		return Util.CheckProbability(config.specialJumpPercent);
	}

	private void StartJump(JUMPTYPE type, float height)
	{
		m_jumpType = type;
		m_verticalSpeed = Mathf.Sqrt(2f * GetGravityAcceleration() * height);
		isGrounded = false;
		isOnTheGround = false;
		isGoingDown = false;
		m_isRolling = false;
		m_rollOnLanding = false;
		m_footholdObject = null;
		PlayAnimation(type == JUMPTYPE.SPECIAL ? "Jump_Sp" : "Jump");
		if (isPlayer)
		{
			gameManager.NotifyTaskManager_OnJump(platformPos.x);
		}
	}

	/// <summary>
	/// Rolls on the ground; in the air it drops fast and rolls on landing.
	/// </summary>
	public void Down()
	{
		if (!canControl || isFlying)
		{
			return;
		}
		if (isGrounded)
		{
			StartRoll();
		}
		else
		{
			isGoingDown = true;
			m_rollOnLanding = true;
			m_verticalSpeed = Mathf.Min(m_verticalSpeed, -fastDropSpeed);
			PlayAnimation("Down");
		}
		if (isPlayer)
		{
			gameManager.NotifyTaskManager_OnRoll(platformPos.x);
		}
	}

	private void StartRoll()
	{
		m_isRolling = true;
		m_rollTimer = TomInGameConfig.config.rollingDuration;
		PlayAnimation("Roll");
	}

	public void TryRide()
	{
		if (!canControl || m_isRiding)
		{
			return;
		}
		gameManager.TryRide();
	}

	public void RideBoard(bool ride)
	{
		m_isRiding = ride;
		if (m_board != null)
		{
			m_board.SetActive(ride);
		}
		if (running)
		{
			PlayAnimation(ride ? "Board" : "Run");
		}
	}

	public void InitBoard(GameObject board)
	{
		if (m_board != null && m_board != board)
		{
			ResourceManager.Instance.ReleaseVehicleModel(gameManager, m_board);
		}
		m_board = board;
		if (m_board != null)
		{
			m_board.transform.SetParent(base.transform, false);
			m_board.transform.localPosition = Vector3.zero;
			m_board.transform.localRotation = Quaternion.identity;
			m_board.SetActive(m_isRiding);
		}
	}

	/// <summary>
	/// Puts the model under the holder (a toy's holder) or under the runner.
	/// </summary>
	public void InitModel(GameObject model, int id, int costume, GameObject holder = null)
	{
		if (m_model != null && m_model != model)
		{
			ReleaseModel();
		}
		m_model = model;
		m_modelIsToy = holder != null;
		if (m_model != null)
		{
			m_model.transform.SetParent((holder != null) ? holder.transform : base.transform, false);
			m_model.transform.localPosition = Vector3.zero;
			m_model.transform.localRotation = Quaternion.identity;
			m_model.SetActive(true);
			m_animator = m_model.GetComponentInChildren<Animator>();
		}
		PlayAnimation(running ? "Run" : "Idle");
	}

	public void ReleaseModel()
	{
		if (m_model != null)
		{
			if (m_modelIsToy)
			{
				gameManager.ReleaseToyModel(m_model);
			}
			else
			{
				gameManager.ReleaseCharacterModel(m_model);
			}
		}
		m_model = null;
		m_animator = GetComponentInChildren<Animator>();
	}

	public void OnMegaHeadStart(float seconds)
	{
		if (seconds <= 0f)
		{
			return;
		}
		m_isMegaHeadStart = true;
		m_jumpType = JUMPTYPE.NONE;
		PlayAnimation("Jetpack");
	}

	public void OnExpireRunningItem(int id)
	{
		m_runningItems.Remove(id);
		switch ((ITEM_PREDEFINED_ID)id)
		{
		case ITEM_PREDEFINED_ID.T_MEGA_HEAD_START:
			m_isMegaHeadStart = false;
			break;
		case ITEM_PREDEFINED_ID.T_USE_RIDE:
			if (m_isRiding)
			{
				RideBoard(false);
			}
			break;
		}
	}

	/// <summary>
	/// After a continue: what killed the runner is taken away, the runner holds still for a moment
	/// and then runs on, untouchable for a few seconds.
	/// </summary>
	public void Revival()
	{
		if (m_killer != null)
		{
			m_killer.StartDestroying();
			m_killer.Despawn();
			m_killer = null;
		}
		isDead = false;
		running = true;
		isStartRun = true;
		m_isRolling = false;
		m_rollOnLanding = false;
		isGoingDown = false;
		m_movingType = MovingType.Delay;
		m_delayTimer = reviveDelay;
		isTouchDelay = true;
		m_graceTimer = reviveGraceTime;
		m_sideMoveData.Reset(Mathf.Round(platformPos.x));
		platformPos.x = m_sideMoveData.GetTargetX();
		PlayAnimation("Revival");
	}

	public void SpecialJumpEnd()
	{
		if (m_jumpType == JUMPTYPE.SPECIAL)
		{
			m_jumpType = JUMPTYPE.NORMAL;
		}
	}

	public void SetFocus(bool focus)
	{
		if (m_animator != null)
		{
			m_animator.SetBool("Focus", focus);
		}
	}

	public void SetSpeaking(bool speaking)
	{
		if (m_animator != null)
		{
			m_animator.SetBool("Speaking", speaking);
		}
	}
}
