using System.Collections;
using UnityEngine;
using tangent.callerel.ui.game;

/// <summary>
/// The player's runner. It moves in track space (x the lane, y the height, z the distance) and is
/// placed on the bent track through DynamicPlatform every step.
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
		Delay
	}

	/// <summary>
	/// Side-to-side move between lanes.
	/// </summary>
	public class SideMoveData
	{
		private float m_startX;

		private float m_targetX;

		private float m_time;

		private float m_duration;

		private bool m_transitioning;

		public void Move(float currentX, float targetX, float duration)
		{
			m_startX = currentX;
			m_targetX = targetX;
			m_time = 0f;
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

		public float Update(float dt)
		{
			if (!m_transitioning)
			{
				return m_targetX;
			}
			m_time += dt;
			float t = (m_duration > 0f) ? Mathf.Clamp01(m_time / m_duration) : 1f;
			if (t >= 1f)
			{
				m_transitioning = false;
			}
			return Mathf.Lerp(m_startX, m_targetX, t);
		}

		public void Reset(float x)
		{
			m_startX = (m_targetX = x);
			m_transitioning = false;
		}
	}

	public static float sphereRadius = 0.5f;

	public float moveSpeed;

	public float speedRatio = 1f;

	public bool running;

	public bool isDead;

	public bool isStartRun;

	public bool isGrounded = true;

	public bool isOnTheGround = true;

	public bool isGoingDown;

	public MovingType m_movingType;

	public GoldPocketController m_GoldPocketController;

	public bool isTouchDelay;

	public float distanceGap;

	public float stepOffset = 0.3f;

	public Vector3 gravity = Vector3.down;

	protected Vector3 platformPos;

	protected TomInGameObject m_footholdObject;

	protected SideMoveData m_sideMoveData = new SideMoveData();

	protected TomInGameManager gameManager;

	private JUMPTYPE m_jumpType;

	private bool m_isGoldPocket;

	private PlatformNode m_platform;

	public bool IsGoldPocket
	{
		get
		{
			return m_isGoldPocket;
		}
	}

	protected virtual void Awake()
	{
		gameManager = (TomInGameManager)InGameManager.Instance;
	}

	public void Init()
	{
		platformPos = Vector3.zero;
		isDead = false;
		running = false;
		isGrounded = true;
		isOnTheGround = true;
		isGoingDown = false;
		m_jumpType = JUMPTYPE.NONE;
		m_movingType = MovingType.Normal;
		m_sideMoveData.Reset(0f);
	}

	public void StartRun()
	{
		running = true;
		isStartRun = true;
	}

	protected virtual void FixedUpdate()
	{
		if (!running || isDead)
		{
			return;
		}
		float dt = Time.deltaTime;
		moveSpeed = GetSpeed(platformPos.z);
		platformPos.z += moveSpeed * dt;
		platformPos.x = m_sideMoveData.Update(dt);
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

	public float GetSpeed(float z)
	{
		if (TomInGameConfig.config == null)
		{
			return 0f;
		}
		return Mathf.Min(TomInGameConfig.config.initSpeed + z * TomInGameConfig.config.speedIncreasePerDistance, TomInGameConfig.config.finalSpeed);
	}

	public float CalculateJumpDuration()
	{
		float g = 9.81f * TomInGameConfig.config.gravityScale;
		return 2f * Mathf.Sqrt(2f * TomInGameConfig.config.jumpHeight / g);
	}

	public bool GetNextPositionHeight(float z, out float height)
	{
		height = 0f;
		return DynamicPlatform.Instance.GetNode(new Vector3(0f, 0f, z)) != null;
	}

	public struct CollisionHit
	{
		public Collider collider;
	}

	protected CollisionHit CheckCollision(Vector3 from, Vector3 to)
	{
		return default(CollisionHit);
	}

	protected void PlayAnimation(string anim)
	{
	}

	public void Left()
	{
		m_sideMoveData.Move(platformPos.x, Mathf.Max(DynamicPlatform.minLineX, m_sideMoveData.GetTargetX() - 1f), 0.2f);
	}

	public void Right()
	{
		m_sideMoveData.Move(platformPos.x, Mathf.Min(DynamicPlatform.maxLineX, m_sideMoveData.GetTargetX() + 1f), 0.2f);
	}

	public void Up()
	{
	}

	public void Down()
	{
	}

	public void TryRide()
	{
		gameManager.TryRide();
	}

	public void RideBoard(bool ride)
	{
	}

	public void InitBoard(GameObject board)
	{
	}

	public void InitModel(GameObject model, int id, int costume, GameObject holder = null)
	{
	}

	public void ReleaseModel()
	{
	}

	public void OnMegaHeadStart(float seconds)
	{
	}

	public void OnExpireRunningItem(int id)
	{
	}

	public void Revival()
	{
		isDead = false;
		running = true;
	}

	public void SpecialJumpEnd()
	{
		m_jumpType = JUMPTYPE.NONE;
	}

	public void SetFocus(bool focus)
	{
	}

	public void SetSpeaking(bool speaking)
	{
	}
}
