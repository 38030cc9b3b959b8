/*
 * Moves a bus toward its target lane position as the player approaches, and chains buses so tail
 * buses follow the one ahead. The lead bus waits until the player's estimated arrival time drops
 * below startMovingTime. It then sets its speed so it reaches targetPos as the player arrives, and
 * slides sideways near the end. Each tail bus stays carLength behind its predecessor and eases
 * into its lane along the manager's curve once the bus ahead is near that lane. Init sets the
 * target and starting position, and Link joins a bus behind another. Buses in the dump zone hand
 * their place in the chain to their follower and are despawned.
 */
using tangent.callerel;
using UnityEngine;

[ExecuteInEditMode]
public class Bus : TomInGameObject
{
	public Animator m_headAnimator;
	/// <summary>
	/// This is the gap a tail bus keeps behind the bus ahead; GetCarPos also uses it as the spacing
	/// between cars.
	/// </summary>
	public static readonly float carLength = 10.5f;
	public static readonly float carHeight = 5;

	Vector3 m_pos;
	public float moveSpeed;

	const int carCount = 1;
	Collider[] cars;
    Bus m_prev;								// 이전 버스
    Bus m_next;								// 다음 버스

    float shiftingStartTime;				// 추월 시작 시간
	float shiftingStartX;
	bool soundPlayed;
	Vector3 targetPos;
	string busType = null;
	float startMovingTime = 5f;

    // Use this for initialization
    void Start () 
	{
		
	}

	public Vector3 GetTargetPosition()
	{
		return targetPos;
	}

	public Bus GetTheLast()
	{
		if(m_next != null) 
			return m_next.GetTheLast();

		return this;
	}

	public Bus GetNext()
	{
		return m_next;
	}
	
		/// <summary>
		/// Joins this bus behind prev and copies prev's lane x. Its z is set from prev's z plus
		/// carLength on every Update.
		/// </summary>
		public void Link(Bus prev)
	{
		m_prev = prev;
		prev.m_next = this;
		m_pos.x = prev.m_pos.x;
	}

	void SetPosition(Vector3 p)
	{
		m_pos = p;
		UpdatePosition();
	}

	/// <summary>
	/// Movement happens only while the game is outside the lobby state.
	/// </summary>
	bool operating { get { return InGameManager.Instance.GetState() != InGameManager.STATE.LOBBY; } }
	
	public static Bus CheckIfBus(Transform t)
	{
		return t.GetComponentInParent<Bus>();
	}

	void Update()
	{
		float gDeltaTime = Time.deltaTime;

		base.Update();

		// When isDestroying is set, the following bus is despawned and this bus skips movement.
		if(isDestroying)
		{
			if(GetNext() != null)
			{
				// Clearing m_next after despawning the follower keeps this bus from repeating the
				// call on later frames.
				m_next.StartDestroying();
				m_next.Despawn(0.2f);
				m_next = null;
			}
			return;
		}

		DynamicPlatform d = DynamicPlatform.Instance;
		if(d != null && operating)
		{
			if(moveSpeed!=0)
			{
				float arrivalTime = d.GetEstimatedArrivalTimeFromPlayer(targetPos);

				if(m_prev == null) 	// 나는 선두차
				{
					if(arrivalTime < startMovingTime)
					{
						// Speed is recomputed so the bus meets targetPos.z exactly when the player
						// arrives. With the bus 40 units past the target and 2 s to go, moveSpeed
						// becomes -20, moving it back toward the target.
						if(arrivalTime > 0 && targetPos.z < m_pos.z)
							moveSpeed = (targetPos.z - m_pos.z) / arrivalTime;
						

						// 좌우 이동
						if(targetPos.x != m_pos.x && arrivalTime < TomInGameConfig.config.shiftingTime && arrivalTime > 0)
							m_pos.x = Mathf.MoveTowards(m_pos.x, targetPos.x, gDeltaTime * TomInGameConfig.config.busShiftSpeed);

						// z changes only inside the startMovingTime window; before that, the lead
						// bus stays still.
						m_pos.z += moveSpeed * gDeltaTime * 1;
					}				
					if(arrivalTime < 0 && !soundPlayed)
					{
						soundPlayed = true;
					}
				}
				else	// 나는 꼬리차
				{
					// A tail bus ignores its own moveSpeed for z and keeps a fixed gap behind the
					// bus ahead.
					m_pos.z = m_prev.m_pos.z + carLength;

					// 좌우 이동
					if(targetPos.x != m_pos.x 
						&& Mathf.Abs(m_prev.m_pos.x - targetPos.x) < 0.3f 
						&& arrivalTime > 0)
					{
						// A shiftingStartTime of 0 means no shift has begun, so the first shifting
						// frame records the start time and x.
						if(shiftingStartTime == 0)
						{
							shiftingStartTime = Time.time;
							shiftingStartX = m_pos.x;
						}
						TomInGameManager tomInGameManager = (TomInGameManager)InGameManager.Instance;

						// Progress is the curve evaluated at elapsed time times busShiftTailSpeed.
						// LerpUnclamped lets curve values outside 0..1 carry x past either lane.
						var progress = tomInGameManager.m_busShiftingCurve.Evaluate((Time.time - shiftingStartTime) * TomInGameConfig.config.busShiftTailSpeed);
						m_pos.x = Mathf.LerpUnclamped(shiftingStartX, targetPos.x, progress);
					}
				}
			}

			UpdatePosition();

			// Before this bus despawns, its follower takes over this bus's predecessor and speed.
			// If m_prev is null, the follower becomes the new lead.
			if(d.IsInDumpZone(m_pos))
			{
				if(m_next != null)
				{
					m_next.m_prev = m_prev;
					m_next.moveSpeed = moveSpeed;
				}
				Despawn();				
			}
		}	
	}

	Vector3 GetCarPos(int i)
	{
		return m_pos + Vector3.forward * carLength * i;
	}

	public string GetBusType()
	{
		return busType;
	}

	public void Init(Vector3 p, float speedMultiplier, string _type, bool shifting)
	{
		m_prev = m_next = null;
		shiftingStartTime = 0;
		soundPlayed = false;
		busType = _type;

		// Child colliders are gathered only on the first Init, then reused when the bus is
		// initialised again.
		if(null == cars)
		{
			Transform[] childs = new Transform[transform.childCount];
			for (int i = 0; i < transform.childCount; i++) {
				childs[i] = transform.GetChild (i);
			}
			int existingCars = childs.Length;

			if(existingCars < carCount)
			{
				System.Array.Resize(ref cars, carCount);
				for(int i=existingCars; i<carCount; ++i)
				{

					Transform newCar = Instantiate(childs[0]);
					newCar.parent = transform;
					childs[i] = newCar;
				}
			}
			
			
			cars = new Collider[childs.Length];
			for(int i=0; i<childs.Length; ++i)
			{
				cars[i] = childs[i].GetComponent<Collider>();
			}

		}
        
        targetPos = p;

        if(speedMultiplier!=0)
		{
			TomInGameManager gameManager = (TomInGameManager)InGameManager.Instance;
			DynamicPlatform d = DynamicPlatform.Instance;
			// The lead-in time is 5 seconds, or the player's arrival time if that is sooner.
			startMovingTime = Mathf.Min(5, d.GetEstimatedArrivalTimeFromPlayer(targetPos));
			moveSpeed = speedMultiplier;
			// The bus starts ahead of the target by the distance the runner covers in that time,
			// scaled by speedMultiplier. For example, 5 s at runner speed 20 with multiplier 1
			// starts 100 units ahead.
			var startPos = targetPos + Vector3.forward * startMovingTime * gameManager.m_runner.GetSpeed(targetPos.z) * speedMultiplier;
			
            if(shifting)
            {
                // A shifting bus starts one lane over from its target. Outer lanes (-1 and 1)
                // start in the middle, and the middle lane starts left or right via
                // CheckProbability(50).
                if(targetPos.x == -1)
                {
                    startPos.x = 0;
                }
                else if(targetPos.x == 0)
                {
                    startPos.x = Util.CheckProbability(50) ? -1 : 1;
                }
                else if(targetPos.x == 1)
                {
                    startPos.x = 0;
                }
            }
					
			// The signal shows the way the bus will move: starting at or left of the target plays
			// "rightsignal".
			if(m_headAnimator != null) m_headAnimator.Play(startPos.x <= targetPos.x ? "rightsignal" : "leftsignal");     

			SetPosition(startPos);
		}
		else
		{
			// A multiplier of zero parks the bus directly on its target without moving.
			moveSpeed = 0;
			SetPosition(targetPos);
		}
	}

	void UpdatePosition(bool enableCollider = true)
	{
        UpdateTransform(transform, m_pos);
    }

	public void AddRoofCoins(bool isInvertCoin)
    {
		// Buses of type "BusHead" get no roof coins.
		if(string.Compare(busType, "BusHead") == 0) return;

		Transform t = transform;
		if(t != null)
		{
			// Coins go on the roof at height carHeight, spaced by PlatformBuilder.coinGap from z 5
			// down to just above -4.5. isInvertCoin mirrors their z.
			for(float z = 5; z > -4.5f; z -= PlatformBuilder.coinGap)
			{
				var coin = DynamicPlatform.Instance.defaultPool.Spawn( "Coin" );
				coin.parent = t;
				int dir = isInvertCoin == true ? -1 : 1;
				coin.localPosition = new Vector3(0,carHeight,z * dir);
			}

		}

	}

}
