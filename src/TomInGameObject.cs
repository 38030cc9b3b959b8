/*
 * Base component for pooled objects on the running track. Each object keeps a position in platform
 * space and maps it to world space through DynamicPlatform whenever it moves. Its bool-returning
 * Update advances either a launch at a set velocity or a move toward a target and reports whether
 * the object moved; an object doing neither is despawned if it has a type and the runner is in the
 * gold pocket. Objects come from DynamicPlatform's default pool: OnSpawned resets one on reuse,
 * and Despawn returns it along with every TomInGameObject below it. Obstacle types keep their
 * first collider so a delayed explosion force can send them flying.
 */
using UnityEngine;
using System.Collections;
using tangent.callerel.data;
using PathologicalGames;

public class TomInGameObject : MonoBehaviour
{
	public enum TYPE
	{
		None,

		// items
        CashItem,
		Coin,
		BigCoin,
		Magnet,
		Jetpack,
		Shoes,

        DailyItem,
        GoldPocket,

        // bus
        Bus,
        OldBus,
        ShiftBus,

        BusStatic,

        LongBench,
        LongBenchJumpCoin,
        JumpObstacle,

        SlideObstacle,
        SlideObstacle2,

        Slope,

        LeftBridge,
        RightBridge,
        MiniBridge,

        Fence3,

        FN,
        FL,
        FR,

        FB,
        FB2,

        DropB,

        Pillar,
        
        Box,
        RandomBox,
        MysteryBox,
        
        Spring,

        WeeklyItem,

        DoubleScore,
	}

	public TYPE m_type;

    Rigidbody       m_Rigidbody;
    Collider        m_Collider;

    bool            applyGravity = true;
    readonly Vector3 gravity = Vector3.down;

    public TomInGameManager ingameManager
    {
        get {return (TomInGameManager )InGameManager.Instance;}
    }

    /// <summary>
    /// Parking spot 10000 units out on each axis, where UpdateTransform puts any position the
    /// platform cannot map.
    /// </summary>
    public static readonly Vector3 andromeda = Vector3.one * 10000f;

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Reset on reuse from the pool: clears the destroy and motion flags, zeroes the local
    /// transform, and makes the rigidbody kinematic and the collider solid again, undoing an
    /// earlier explosion.
    /// </summary>
    public void OnSpawned()
    {
        if (m_Collider != null)
        {
            m_Collider.isTrigger = false;
        }
        isDestroying = false;
        isKinematic = false;
        moving = false;
        m_velocity = Vector3.zero;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        if(m_Rigidbody != null)
        {
            m_Rigidbody.isKinematic = true;
            m_Rigidbody.velocity = Vector3.zero;
        }
    }

    public static TomInGameObject GetTomInGameObject(Component c)
    {
        // Also searches parent objects, so a hit on a child collider still finds the object that
        // owns it.
        return (c != null) ? c.GetComponentInParent<TomInGameObject>() : null;
    }

    /// <summary>
    /// A Bus component is reported as TYPE.Bus whatever its m_type is; a null or unowned component
    /// gives None.
    /// </summary>
    public static TYPE GetType(Component c)
    {
        TomInGameObject t = TomInGameObject.GetTomInGameObject(c);
        if (t is Bus)
            return TYPE.Bus;

        return (t != null) ? t.m_type : TYPE.None;
    }

    public void StartDestroying()
    {
        isDestroying = true;
    }

	public Vector3 platformPos;

	public Vector3 GetPlatformPos()
	{
		return platformPos;
	}

	/// <summary>
	/// Stores pos on t's own TomInGameObject, then asks the platform for a world position and
	/// frame. yIsUp faces the object along -forward with the platform's up; otherwise its z axis
	/// points up and its y axis forward. A position the platform cannot map goes to andromeda +
	/// pos, and with no platform at all the object goes to andromeda. Returns whether the mapping
	/// worked.
	/// </summary>
	public static bool UpdateTransform(Transform t, Vector3 pos, bool yIsUp = true)
	{
		TomInGameObject n = t.GetComponent<TomInGameObject>();
		if (n != null)
		{
            n.platformPos = pos;
		}

        DynamicPlatform p = DynamicPlatform.Instance;
        if (p != null)
        {

            Vector3 up = Vector3.up;
            Vector3 fwd = Vector3.forward;
            Vector3 worldPos;
            Vector3 right;
            Vector3 center;
            bool ret = (p.Convert(pos, out worldPos, out fwd, out up, out right, out center) != null);

            if (ret)
            {
                t.position = worldPos;
                if (yIsUp)
                    t.rotation = Quaternion.LookRotation(-fwd, up);
                else
                    t.rotation = Quaternion.LookRotation(up, fwd);
            }
            else
            {
                t.position = andromeda + pos;
                t.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
            }
            return ret;
        }

        t.position = andromeda;
        return false;
    }

    protected bool isDestroying;

    Vector3         m_force;
    Vector3         m_velocity;
    bool            isKinematic;
    bool            moving;

    /// <summary>
    /// Switches to launch mode: Update adds f, in platform units per second, to the position each
    /// frame until SetKinematic(false) or OnSpawned clears it.
    /// </summary>
    public void AddForce(Vector3 f)
    {
        SetKinematic(true);
        m_velocity = f;
    }

    public void SetKinematic(bool on)
    {
        isKinematic = on;
    }
    
    float movingSpeed;
    Vector3 moveTargetPos;

    /// <summary>
    /// Launch takes priority over a move, which takes priority over the gold pocket check; returns
    /// true only when the object moved during this call.
    /// </summary>
    public bool Update()
    {   

        float dt = Time.deltaTime;
        if (isKinematic)
        {
            platformPos += m_velocity * dt;
            UpdateTransform(transform, platformPos);
            return true;
        }
        if (moving)
        {
            // MoveTowards never overshoots, and the move ends within 0.1 units of the target; at
            // speed 10 and dt 0.02 each step covers 0.2 units.
            platformPos = Vector3.MoveTowards(platformPos, moveTargetPos, dt * movingSpeed);
            if (Vector3.Distance(platformPos, moveTargetPos) < 0.1f)
                moving = false;

            UpdateTransform(transform, platformPos);
            return true;
        }

        {
            // In the gold pocket, any object with a type that is neither launched nor moving is
            // despawned on its next update.
            if (m_type != TYPE.None && ingameManager.m_runner.IsGoldPocket)
            {
                isDestroying = true;
                Despawn();
            }

        }

        return false;
    }

    
    public bool IsMoving()
    {
        return moving;
    }

	public void Move(Vector3 pos, float speed)
	{
		moving = true;
		moveTargetPos = pos;
		movingSpeed = speed;
	}

	public void CancelMove()
	{
		moving = false;
	}

	public void Despawn()
	{
        // GetComponentsInChildren includes this object, so it is skipped in the loop and despawned
        // last, after its children.
        foreach (TomInGameObject t in transform.GetComponentsInChildren<TomInGameObject>())
        {
            if (t != this)
            {
                DynamicPlatform.Instance.defaultPool.Despawn(t.transform);
            }
        }
        DynamicPlatform.Instance.defaultPool.Despawn(transform);
    }

    public void Despawn(float timer)
    {
        foreach (TomInGameObject t in transform.GetComponentsInChildren<TomInGameObject>())
        {
            if (t != this)
            {
                // Same as Despawn, with each child and then this object returned to the pool after
                // timer seconds.
                DynamicPlatform.Instance.defaultPool.Despawn(t.transform, timer);
            }
        }
        DynamicPlatform.Instance.defaultPool.Despawn(transform, timer);
    }

    private void Init()
    {
        m_Rigidbody = gameObject.GetComponent<Rigidbody>();
        if (m_Rigidbody != null)
        {
            m_Rigidbody.isKinematic = true;
            m_Rigidbody.velocity = Vector3.zero;
        }

        // Only the blow-up types keep a collider reference, so for every other type the explosion
        // never switches a collider to a trigger.
        if (CheckBlowupObject())
        {            
            m_Collider = gameObject.GetComponentInChildren<Collider>();
           
        }    
    }

    /// <summary>
    /// The force is applied by a coroutine after delay seconds, 1 ms by default, so this object
    /// must be active for it to run.
    /// </summary>
    public void AddForceAtPosition(float forceSize, Vector3 pos, float delay = 0.001f)
    {
        StartCoroutine(AddDelayForceAtPosition(forceSize, pos, delay));
    }


    IEnumerator AddDelayForceAtPosition(float forceSize, Vector3 pos, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (m_Rigidbody != null)
        {
            if (m_Collider != null)
            {
                // The collider becomes a trigger so the blown object stops blocking, and a 1000
                // radius lets the force reach it from any position on the track.
                m_Collider.isTrigger = true;
            }
            m_Rigidbody.isKinematic = false;
            m_Rigidbody.AddExplosionForce(forceSize, pos, 1000f);
        }
    }

    private bool CheckBlowupObject()
    {
        switch (m_type)
        {
            case TomInGameObject.TYPE.Bus:
            case TomInGameObject.TYPE.OldBus:
            case TomInGameObject.TYPE.ShiftBus:            
            case TomInGameObject.TYPE.BusStatic:
            
            case TomInGameObject.TYPE.LongBench:
            case TomInGameObject.TYPE.JumpObstacle:
           
            case TomInGameObject.TYPE.SlideObstacle:
            case TomInGameObject.TYPE.SlideObstacle2:

            case TomInGameObject.TYPE.Slope:
       
            case TomInGameObject.TYPE.Fence3:            
            
            case TomInGameObject.TYPE.FN:
            case TomInGameObject.TYPE.FL:
            case TomInGameObject.TYPE.FR:
            
            case TomInGameObject.TYPE.FB:
            case TomInGameObject.TYPE.FB2:

            case TomInGameObject.TYPE.DropB:
                return true;
            default:
                break;
        }
        return false;
    }
}
