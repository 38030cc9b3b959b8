/*
 * Streams a chain of platform nodes along z around the player and maps lane coordinates onto them.
 * UpdatePlayerPosition keeps a window from 40 units behind to cameraFar ahead, disposing nodes
 * outside it and chaining new nodes from m_builder off the newest until the window is covered.
 * Init, reached through OnStateChanged, clears the list and rebuilds from the origin. Convert and
 * IsInDumpZone look up the node holding a position, and Blowup pushes and despawns objects caught
 * in a sphere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using tangent.callerel.data;

public class DynamicPlatform : MonoBehaviour
{
    /// <summary>
    /// Assigned in OnEnable, so the most recently enabled instance is the one other scripts reach.
    /// </summary>
    public static DynamicPlatform Instance;
    public static int lineCount = 3;
    /// <summary>
    /// Integer division: with lineCount 3 this is 1, so lanes run from -1 to 1.
    /// </summary>
    public static float maxLineX = lineCount / 2;
    public static float minLineX = -maxLineX;

    public PlatformBuilder m_builder;

    public enum PatternType
    {
        None,
        Start,
        VeryEasy,
        Easy,
        Normal,
        Hard
    }

    public PatternType m_PatternType = PatternType.None; //현재 패턴 타입
    public PatternType m_PrevPatternType = PatternType.None; //직전 현재 패턴 타입

    /// <summary>
    /// Used as the camera far plane, the fog end and the forward reach of the platform window.
    /// </summary>
    private float cameraFar = 130f;
    private float cameraFogStart = 70f;

    public PathologicalGames.SpawnPool defaultPool
    {
        get
        {
            // Looked up by name on each access, so a pool named Default must be registered before
            // any spawn or despawn.
            return PathologicalGames.PoolManager.Pools["Default"];
        }
    }

    private Vector3 m_playerPos = Vector3.zero;//플레이어 위치 <시간 공식>
    /// <summary>
    /// TheOldest reads the first entry and TheLatest the last, so entries are expected in build
    /// order; nodes enter through Add.
    /// </summary>
    private List<PlatformNode> platformList = new List<PlatformNode>();

    private void Start()
    {
        ingameManager.m_mainCamera.farClipPlane = cameraFar;
        RenderSettings.fogEndDistance = cameraFar;
        RenderSettings.fogStartDistance = cameraFogStart;
    }

    private void OnEnable()
    {
        Instance = this;
    }

    public void UpdatePlayerPosition(Vector3 pos)
    {
        PlatformNode.Bounds bounds = new PlatformNode.Bounds();
        // For a player at z 100 the window spans z 60 to 230.
        bounds.SetMinMax(pos - Vector3.forward * 40f, pos + Vector3.forward * cameraFar);
        List<PlatformNode> disposeList = new List<PlatformNode>();

        // Starts with zero size at the window center and grows to cover every kept platform.
        PlatformNode.Bounds groundBounds = new PlatformNode.Bounds(bounds.center, 0f);
        foreach (PlatformNode platform in platformList)
        {
            if (bounds.Intersects(platform))
            {
                groundBounds.Encapsulate(platform);
                continue;
            }
            // Removal waits for the second loop because changing platformList inside this foreach
            // would break the enumeration.
            disposeList.Add(platform);
        }

        foreach (PlatformNode platform in disposeList)
        {
            DisposePlatform(platform);
        }

        bool isNewPlatform = false;
        // Pinning min to the window's min means only missing coverage ahead of the player makes
        // the loop below build.
        groundBounds.min = bounds.min;
        while (!groundBounds.Contains(bounds))
        {
            // Each new node starts where the newest ends, or at the origin when the list is empty.
            PlatformNode node = AttachNewPlatform(TheLatest());
            groundBounds.Encapsulate(node);
            isNewPlatform = true;
        }

        // Only tried on a call that built at least one platform, passing 10 to
        // Util.CheckProbability.
        if (isNewPlatform && Util.CheckProbability(10f))
        {
            Transform balloon = defaultPool.Spawn("Balloon");
            PlatformNode platformNode = TheLatest();
            var balloonPos = platformNode.GetMax();
            // Integer Random.Range excludes its max, so the balloon sits at height 10 to 19 and x
            // -5 to 4, parented to the newest platform.
            balloonPos.y = Random.Range(10, 20);
            balloonPos.x = Random.Range(-5, 5);
            balloon.parent = platformNode.transform;
            TomInGameObject.UpdateTransform(balloon, balloonPos, true);
        }
        m_playerPos = pos;
    }

    /// <summary>
    /// 플레이어가 시간 기준으로 패턴 체크한다. 발판에 아이템 생성에 영향을 준다.
    /// </summary>
    public void CheckPattern()
    {
        // 게임 시작 후 easy 패턴 구간일경우 easy 패턴을 시작
        if (ingameManager.m_StartGameTime >= TomInGameConfig.config.easyPatternTime && ingameManager.m_StartGameTime < TomInGameConfig.config.normalPatternTime)
        {
            // If the time is below easyPatternTime no branch matches and the type stays as it was,
            // such as Start after Init.
            m_PatternType = PatternType.Easy;
        }
        // 게임 시작 후 normal 패턴 구간일경우 normal패턴을 시작
        else if (ingameManager.m_StartGameTime >= TomInGameConfig.config.normalPatternTime && ingameManager.m_StartGameTime < TomInGameConfig.config.hardPatternTime)
        {
            m_PatternType = PatternType.Normal;
        }
        // 게임 시작 후 hard 패턴 시간 이상일경우 hard 패턴을 시작
        else if (ingameManager.m_StartGameTime >= TomInGameConfig.config.hardPatternTime)
        {
            m_PatternType = PatternType.Hard;
        }
    }

    private PlatformNode FindPlatform(Vector3 pos)
    {
        foreach (PlatformNode n in platformList)
        {
            if (n.Contains(pos))
            {
                return n;
            }
        }

        return null;
    }

    public void Add(PlatformNode n)
    {
        platformList.Add(n);
    }

    public Transform AddItem(PatternItemData pItemData, Vector3 pPos, TomInGameObject.TYPE type, Transform p = null)
    {
        return m_builder.AddItem(pItemData, pPos, type, p);
    }

    public PlatformBuilder.PlatformObject GetPlatformObject(float z)
    {
        return m_builder.GetPlatformObject(z);
    }

    private PlatformNode AttachNewPlatform(PlatformNode previous)
    {
        PlatformNode newNode = m_builder.NewPlatform(previous == null ? Vector3.zero : previous.GetMax());
        newNode.transform.parent = transform;
        newNode.Link(previous);
        return newNode;
    }

    private TomInGameManager ingameManager { get { return (TomInGameManager)InGameManager.Instance; } }

    /// <summary>
    /// Distance along z over the runner's speed: pos z 150, player z 100, speed 25 give 2 seconds;
    /// behind the player gives negative times.
    /// </summary>
    public float GetEstimatedArrivalTimeFromPlayer(Vector3 pos)
    {
        // 무슨 플랫폼 패턴인지 모르겠고 시간공식 일관성이 없어서(캐릭터 속도 변하면 시간 공식도 바뀐다) 일단 거리로 처리해줌
        return (pos.z - m_playerPos.z) / ingameManager.m_runner.moveSpeed;
    }

    public bool IsInDumpZone(Vector3 pos)
    {
        return FindPlatform(pos) == null && pos.z < m_playerPos.z;
    }

    private void FlushPools()
    {
        foreach (PlatformNode p in platformList)
        {
            p.Despawn();
        }
        platformList.Clear();
    }

    public PlatformNode TheLatest()
    {
        if (platformList.Count > 0)
            return platformList[platformList.Count - 1];
        return null;
    }

    public PlatformNode TheOldest()
    {
        if (platformList.Count > 0)
            return platformList[0];
        return null;
    }

    /// <summary>
    /// The builder gets the node's far z before the node leaves the list and returns to its pool.
    /// </summary>
    private void DisposePlatform(PlatformNode node)
    {
        m_builder.Dispose(node.GetMax().z);
        platformList.Remove(node);
        node.Despawn();
    }

    /// <summary>
    /// Sets the Start pattern, stops coroutines, despawns all nodes, resets the builder, then
    /// builds a fresh window around the origin.
    /// </summary>
    public void Init(bool ingameStart)
    {
        m_PatternType = PatternType.Start;
        StopAllCoroutines();
        FlushPools();
        m_builder.Init(ingameStart);
        UpdatePlayerPosition(Vector3.zero);
    }

    public const float letralLineWidth = 3.3f;

    private void OnStateChanged(InGameManager.STATE state)
    {
        switch (state)
        {
            case InGameManager.STATE.INITIALIZED:
                Init(false);
                break;

            case InGameManager.STATE.START_INGAME:
            case InGameManager.STATE.LOBBY:
                Init(state == InGameManager.STATE.START_INGAME);
                break;
        }
    }

    public PlatformNode GetNode(Vector3 pos)
    {
        for (int i = 0; i < platformList.Count; i++)
        {
            PlatformNode node = platformList[i];
            if (node.Contains(pos))
                return node;
        }

        return null;
    }

    public PlatformNode Convert(Vector3 pos, out Vector3 convertedPos, out Vector3 forward, out Vector3 up, out Vector3 right, out Vector3 centerPos)
    {
        // pos is in lane space: x is the lane index, y the height, and z the distance that picks
        // the node.
        PlatformNode node = GetNode(pos);
        if (node != null)
        {
            node.GetTransformedPositionAndTangent(pos, out convertedPos, out forward, out up);
            forward = forward.normalized;
            centerPos = convertedPos;
            right = Vector3.Cross(up, forward);
            // For pos x -1 and y 2 the result is the centerline point moved 3.3 units left and 2
            // up; centerPos keeps the unshifted point.
            convertedPos += (pos.x * letralLineWidth * right);
            convertedPos += (up * pos.y);

            return node;
        }
        else
        {
            // Off every platform the position is only offset by TomInGameObject.andromeda, world
            // axes are returned, and the node is null.
            convertedPos = TomInGameObject.andromeda + pos;
            forward = Vector3.forward;
            right = Vector3.right;
            up = Vector3.up;
            centerPos = convertedPos;
            return null;
        }
    }

    private IEnumerator Blowup(Transform obj, Vector3 dir)
    {
        TomInGameObject tomObj = obj.GetComponent<TomInGameObject>();
        if (tomObj != null)
        {
            tomObj.StartDestroying();
            Vector3 f = Random.insideUnitCircle;
            tomObj.AddForce(f);
        }
        else
        {
            Bus bus = Bus.CheckIfBus(obj);
            if (bus != null)
            {
                while (bus != null)
                {
                    bus.StartDestroying();
                    Vector3 f = Random.insideUnitCircle;
                    bus.AddForce(f);
                    bus = bus.GetNext();
                }
            }
        }

        if (tomObj != null)
        {
            tomObj.Despawn();
        }
        else
        {
            Bus bus = Bus.CheckIfBus(obj);
            if (bus != null)
            {
                bus.Despawn();
            }
        }

        yield return 0;
    }

    public void Blowup(Vector3 pos, float radius, float force, float despawnTime = 0f)
    {
        // Every collider in the sphere is handled, skipping objects without a TomInGameObject and
        // those on the Ground layer.
        Collider[] colliders = Physics.OverlapSphere(pos, radius);

        foreach (Collider col in colliders)
        {
            TomInGameObject component = TomInGameObject.GetTomInGameObject(col);
            if (component && component.gameObject.layer != LayerMask.NameToLayer("Ground"))
            {
                Bus bus = Bus.CheckIfBus(col.transform);
                if (bus != null)
                {
                    bus.StartDestroying();
                }

                component.AddForceAtPosition(force, pos, 0.001f);
                component.Despawn(despawnTime);
                // After the push and the scheduled despawn, the collider becomes a trigger so it
                // no longer collides solidly.
                col.isTrigger = true;
            }
        }
    }
}
