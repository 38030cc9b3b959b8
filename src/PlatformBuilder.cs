/*
 * Builds an endless runner track and fills it with obstacles, coins and items. NewPlatform takes
 * prefab names from a queue that it refills with random ground groups, each batch ending in two
 * tunnel pieces. PlacePattern is a coroutine started by Init. It steps along z one pattern unit at
 * a time and waits until a platform exists there. For each unit it asks GetPlatformRowData for the
 * next CSV row of three lanes and spawns buses, rafts, coins or items for each lane.
 * PlatformDataLoader parses the CSV into named patterns of rows that GetPlatformRowData draws
 * from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using tangent.callerel.data;
using UnityEngine;

/// <summary>
/// 장애물들을 조합해서 보여준다.
/// </summary>
public class PlatformBuilder : MonoBehaviour
{
	// 코인과 코인의 간격.
	public static readonly float coinGapJump = 1.5f;
	public static readonly float coinGap = 3f;

	// 장애물(혹은 버스)에 대한 정보 클래스
	public class PlatformObject
	{
		/// <summary>
		/// The z of the pattern unit this entry was placed at. PlacePattern appends entries with
		/// rising z, and GetPlatformObject, GetPlatformObjectAndNext and Dispose all rely on that
		/// ascending order.
		/// </summary>
		public float m_z;
		/// <summary>
		/// Holds one slot per lane. Only SetBus fills a slot, with the bus it spawned, so lanes
		/// holding other things stay null.
		/// </summary>
		public TomInGameObject[] m_objs;
		/// <summary>
		/// The row's three lane names. Index 0, 1 and 2 map to x = -1, 0 and 1.
		/// </summary>
		public string[] m_objectsName;
	}

    // 플랫폼 그룹 (반복 횟수와 길이)
    private struct PlatformGroup
    {
        public string[] platforms;
        /// <summary>
        /// NewPlatform passes maxRepeatCount + 1 to the integer Random.Range, so the repeat count
        /// is drawn inclusively between min and max.
        /// </summary>
        public int maxRepeatCount;
        public int minRepeatCount;
        /// <summary>
        /// Each repeat adds this to the running total that NewPlatform compares against 500.
        /// </summary>
        public float length;
    }

    private string[] platforms;


    // 매니저. (TomInGameManager를 줄여 사용한다.)
    private TomInGameManager ingameManager
    {
        get
        {
            // The cast throws InvalidCastException if the singleton is not a TomInGameManager.
            return (TomInGameManager)InGameManager.Instance;
        }
    }

    // 이거 space에 4개 들어간 하나의 짧은 패턴에 들어갈 플랫폼들.
    private Queue<string> m_platformQueue = new Queue<string>();
    /// <summary>
    /// Holds one entry per placed row, in z order. Entries are added by PlacePattern and trimmed
    /// from the front by Dispose.
    /// </summary>
    private List<PlatformObject> m_platformObjects = new List<PlatformObject>();

    // obstacleQueue 에 들어가는 장애물 csv정보
    private Queue<PlatformDataLoader.Row> obstacleQueue = new Queue<PlatformDataLoader.Row>();

    // 현 z위치에 등록되어있는 플랫폼 정보를 가져온다. m_obectsName를 확인할 수 있다.
    public PlatformObject GetPlatformObject(float z)
    {
        // Linear scan that returns the first entry at or ahead of z. For entries at 0, 10 and 20,
        // z = 12 returns the 20 entry. It returns null when z is past the last entry.
        for (int i = 0; i < m_platformObjects.Count; i++)
        {
            var o = m_platformObjects[i];

            if (z <= o.m_z)
                return o;
        }

        return null;
    }

    /// <summary>
    /// Uses the same search, but it also moves z onto the found entry and returns the entry after
    /// it, or null when the match is the last one. If nothing matches, z is unchanged, next is
    /// null, and platformObject is left as the last entry scanned (null only for an empty list).
    /// </summary>
    public void GetPlatformObjectAndNext(ref float z, out PlatformObject platformObject, out PlatformObject next)
    {
        platformObject = null;
        next = null;

        for (int i = 0; i < m_platformObjects.Count; i++)
        {
            platformObject = m_platformObjects[i];

            if (z <= platformObject.m_z)
            {
                z = platformObject.m_z;
                next = (i >= m_platformObjects.Count - 1) ? null : m_platformObjects[i + 1];

                return;
            }
        }
    }

    public void Init(bool ingameStart)
    {
        // Stops first, so an old PlacePattern can't keep appending to the lists cleared below.
        StopAllCoroutines();

        // 리스트를 클리어 해준다.
        m_platformObjects.Clear();

        // platform정보를 클리어하고, 초기 "start" 플랫폼을 넣어준다.
        m_platformQueue.Clear();
        // "start" is the first name NewPlatform will dequeue. The random refill only happens after
        // it is used.
        m_platformQueue.Enqueue("start");

        // obstacleQueue를 클리어해준다.
        obstacleQueue.Clear();

        // Placement runs only when the game is actually starting. Otherwise Init just resets
        // state.
        if (ingameStart)
            StartCoroutine(PlacePattern());
    }

    /// <summary>
    /// 플랫폼을 추가한다.
    /// </summary>
    public PlatformNode NewPlatform(Vector3 pos)
    {
        // Stays null, and is returned as null, when not in play mode.
        PlatformNode newPlatformNode = null;

        // 플레이 중일때만 플랫폼 추가.
        if (Application.isPlaying)
        {
            string platformName = string.Empty;

            // 플랫폼 큐에 플랫폼이 없다면 새로 생성한다.
            if (m_platformQueue.Count == 0)
            {
                // The group table is rebuilt on each refill. Random groups are appended until
                // their summed length reaches 500. For example, 12 forest repeats give 480, which
                // is still under 500, so another group is drawn; a cave adds 200 to reach 680 and
                // stops the loop.
                PlatformGroup[] plaformGroups = {
                    new PlatformGroup{ minRepeatCount = 10, maxRepeatCount = 15, platforms = new string[] { "forest_ground 1", "forest_ground 2", "forest_ground 3"}, length = 40f },
                    new PlatformGroup{ minRepeatCount = 1, maxRepeatCount = 1, platforms = new string[] { "cave"}, length = 200f },
                    new PlatformGroup{ minRepeatCount = 1, maxRepeatCount = 1, platforms = new string[] { "ground_curved"}, length = 40f},
                    new PlatformGroup{ minRepeatCount = 10, maxRepeatCount = 15, platforms = new string[] { "ground_main_bisket 1", "ground_main_bisket 2", "ground_main_bisket 3"}, length = 40f },
                    new PlatformGroup{ minRepeatCount = 10, maxRepeatCount = 15, platforms = new string[] { "ground_main_Cheese 1", "ground_main_Cheese 2", "ground_main_Cheese 3"}, length = 40f },
                    new PlatformGroup{ minRepeatCount = 10, maxRepeatCount = 15, platforms = new string[] { "ground_main_pinkcake 1", "ground_main_pinkcake 2", "ground_main_pinkcake 3"}, length = 40f },
                    new PlatformGroup{ minRepeatCount = 10, maxRepeatCount = 15, platforms = new string[] { "ground_main_RollCake 1", "ground_main_RollCake 2", "ground_main_RollCake 3"}, length = 40f },
                    new PlatformGroup{ minRepeatCount = 10, maxRepeatCount = 15, platforms = new string[] { "pudding_ground 1", "pudding_ground 2", "pudding_ground 3"}, length = 40f},
                    new PlatformGroup{ minRepeatCount = 1, maxRepeatCount = 1, platforms = new string[] { "ground_main_type_B"}, length = 40f},
                    new PlatformGroup{ minRepeatCount = 1, maxRepeatCount = 1, platforms = new string[] { "ground_main_type_B2"}, length = 40f},
                    new PlatformGroup{ minRepeatCount = 1, maxRepeatCount = 1, platforms = new string[] { "ground_main_type_C"}, length = 40f},
                    new PlatformGroup{ minRepeatCount = 6, maxRepeatCount = 6, platforms = new string[] { "ground_main_type_C2"}, length = 40f},
                };

                float length = 0;

                do
                {
                    var g = plaformGroups[UnityEngine.Random.Range(0, plaformGroups.Length)];
                    int repeatCount = UnityEngine.Random.Range(g.minRepeatCount, g.maxRepeatCount + 1);

                    for (int i = 0; i < repeatCount; i++)
                    {
                        // Each repeat picks its own variant, so a group's names can mix in any
                        // order.
                        platformName = g.platforms[UnityEngine.Random.Range(0, g.platforms.Length)];
                        length += g.length;

                        m_platformQueue.Enqueue(platformName);
                    }
                } while (length < 500);

                // These two names are the ones IsTunnelStartPlatform matches. Every refilled batch
                // therefore ends with a tunnel.
                m_platformQueue.Enqueue("tunnel_mini 1");
                m_platformQueue.Enqueue("tunnel_mini");
            }

            platformName = m_platformQueue.Dequeue();
            newPlatformNode = DynamicPlatform.Instance.defaultPool.Spawn(platformName).GetComponent<PlatformNode>();
            newPlatformNode.gameObject.SetActive(true);

            // 플랫폼 최적화.
            newPlatformNode.Optimize();

            // 터널 전용처리.
            var gatesControler = newPlatformNode.GetComponent<TunnelGatesControler>();
            if (gatesControler != null)
            {
                gatesControler.Init(pos);

                // Remembers which gate is open. GetPlatformRowData later uses it to put a gold
                // pocket in the matching lane of the tunnel pattern.
                tunnerOpenDoor = gatesControler.openGateIndex;
            }

            // The name is set to the queue key because IsTunnelStartPlatform and the tunnel
            // pattern lookup both compare against the node's name.
            newPlatformNode.name = platformName;

            DynamicPlatform.Instance.Add(newPlatformNode);
        }

        return newPlatformNode;
    }

	/// <summary>
	/// Returns null without spawning when the data is null or has no prefab name. When no parent is
	/// given, the object goes under the newest platform at call time.
	/// </summary>
	public Transform AddItem(PatternItemData pItemData, Vector3 pPos, TomInGameObject.TYPE type, Transform p, bool isChildCoin = false)
    {
        Transform t = null;

        string prefabName = string.Empty;
        if (pItemData != null)
            prefabName = pItemData.prefabName;

        if (string.IsNullOrEmpty(prefabName) == false)
            t = DynamicPlatform.Instance.defaultPool.Spawn(prefabName);

        if (t != null)
        {
            Transform _parent = p != null ? p : DynamicPlatform.Instance.TheLatest().transform;
            AddToPlatform(t, _parent, pPos, isChildCoin);
        }

        return t;
    }

    private void AddToPlatform(Transform obj, Transform p, Vector3 pos, bool isChildCoin, bool yIsUp = true)
    {
        // The parent is set before UpdateTransform. For child coins, the local position is then
        // set to pos directly, so pos is read relative to the parent, such as a bus roof.
        obj.parent = p;

        TomInGameObject.UpdateTransform(obj, pos, yIsUp);

        if (isChildCoin)
        {
            obj.localPosition = pos;
        }

        var item = obj.GetComponent<TomInGameItem>();
        if (item)
        {
            // The item gets its z scaled by 10, so z 12.5 passes 125.
            item.Init(pos.z * 10);
        }
    }

    public bool IsTunnelStartPlatform(PlatformNode p)
    {
        // True only for the two tunnel names that NewPlatform appends at the end of each batch.
        return Array.Exists(new string[] { "tunnel_mini 1", "tunnel_mini" }, platformName => platformName == p.name);
    }

    // 이번에 사용할 row데이터를 반환해준다. 변경이 필요하다면 변경하고 반환해준다.
    private PlatformDataLoader.Row GetPlatformRowData(PlatformNode p, bool justChanged, out PlatformDataLoader.Row nextRow)
    {
        // The key is chosen in priority order. During a gold pocket, "GoldPocket" is used.
        // Otherwise the current pattern type is used, or the platform's own name on a tunnel start
        // platform. Each override clears the queue so the new pattern starts on this call.
        string patternKey = DynamicPlatform.Instance.m_PatternType.ToString();
        bool isTunnelStartPlatform = IsTunnelStartPlatform(p);

        if (ingameManager.m_runner.IsGoldPocket)
        {
            obstacleQueue.Clear();
            patternKey = "GoldPocket";
        }
        else
        {
            if (DynamicPlatform.Instance.m_PatternType != DynamicPlatform.Instance.m_PrevPatternType)
            {
                DynamicPlatform.Instance.m_PrevPatternType = DynamicPlatform.Instance.m_PatternType;
                patternKey = DynamicPlatform.Instance.m_PatternType.ToString();
                obstacleQueue.Clear();
            }

            if (isTunnelStartPlatform)
            {
                patternKey = p.name;
                obstacleQueue.Clear();
            }
        }

        // A pattern is loaded only once every row of the previous one has been used.
        if (obstacleQueue.Count == 0 && PlatformDataLoader.Instance != null)
        {
            PlatformDataLoader.Row[] patten;

            if (isTunnelStartPlatform)
            {
                patten = PlatformDataLoader.Instance.GetPattern(patternKey);

                // On success, row 0 is replaced in a copy by a row whose only filled lane is the
                // open gate. Gate 0 uses path0, gate 1 uses path1, and any other value uses path2.
                if (Util.CheckProbability(TomInGameConfig.config.goldPocketPercent))
                {
                    // The gold pocket goes into a copy of the first row, so the loader's pattern stays as read.
                    patten = (PlatformDataLoader.Row[])patten.Clone();
                    // Built from an empty RowCSV and then filled in. It keeps the original lineNo
                    // so the row can still be traced to the CSV.
                    patten[0] = new PlatformDataLoader.Row(new PlatformDataLoader.RowCSV()) { lineNo = patten[0].lineNo };
                    if (tunnerOpenDoor == 0)
                    {
                        patten[0].path0 = "GoldPocket";
                        patten[0].path1 = string.Empty;
                        patten[0].path2 = string.Empty;
                    }
                    else if (tunnerOpenDoor == 1)
                    {
                        patten[0].path0 = string.Empty;
                        patten[0].path1 = "GoldPocket";
                        patten[0].path2 = string.Empty;
                    }
                    else
                    {
                        patten[0].path0 = string.Empty;
                        patten[0].path1 = string.Empty;
                        patten[0].path2 = "GoldPocket";
                    }
                }
            }
            else
            {
                patten = PlatformDataLoader.Instance.GetPattern(patternKey);
				// An unknown key falls back to a random pattern from the unnamed group.
				if (patten ==null) {
					patten = PlatformDataLoader.Instance.GetRandomNormalPattern ();
				}
			}

            // Enqueued from the end, so the last CSV row is placed first. Rows A, B, C come out as
            // C, B, A, which means the gold pocket row 0 is placed last.
            for (int i = patten.Length - 1; i >= 0; i--)
                obstacleQueue.Enqueue(patten[i]);
        }
        

        // Dequeue on an empty Queue throws InvalidOperationException. The refill above is what
        // keeps the queue non-empty here.
        var currentRow = obstacleQueue.Dequeue();

        // The start pattern switches to VeryEasy once its last row is taken. On the next call the
        // type change clears the queue and loads a new pattern.
        if (DynamicPlatform.Instance.m_PatternType == DynamicPlatform.PatternType.Start)
        {
            if (obstacleQueue.Count == 0)
                DynamicPlatform.Instance.m_PatternType = DynamicPlatform.PatternType.VeryEasy;
        }

        // Peeking lets PlacePattern see what the following unit holds in each lane, which it uses
        // to choose the coin layout.
        if (obstacleQueue.Count > 0)
            nextRow = obstacleQueue.Peek();
        else
            nextRow = null;

        return currentRow;
    }

    /// <summary>
    /// Coroutine overload that waits frame by frame until the newest platform extends past pos.z.
    /// It then spawns the item under that platform, so items are never placed ahead of the
    /// generated track.
    /// </summary>
    IEnumerator AddItem(PatternItemData pItemData, Vector3 pos, TomInGameObject.TYPE type)
    {
        PlatformNode platformNode;

        while (true)
        {
            platformNode = DynamicPlatform.Instance.TheLatest();
            if (platformNode.GetMax().z > pos.z)
            {
                break;
            }
            yield return 0;
        }

        AddItem(pItemData, pos, type, platformNode.transform);
    }

	private float jetpackStartingZ;
	private float jetpackEndingTime;
	/// <summary>
	/// Estimates where the runner will be when the jetpack ends. For example, at speed 20 with 3 s
	/// left and the runner at z 100, the result is 160. Once the time has passed, the result falls
	/// behind the runner.
	/// </summary>
	private float GetJetpackEndingZ(TomRunnerController runner) {
		float distance = runner.moveSpeed * (jetpackEndingTime - Time.time);
		return runner.GetPlatformPos().z + distance;
	}

	public void UpdateJetpackDuration(float remains) {
		// DispenseSpecialCoinPattern recomputes the end z on each run, so changing the time here
		// lengthens or shortens the coin trail already being laid.
		jetpackEndingTime = Time.time + remains;
	}

	/// <summary>
	/// Holds the open gate from the last tunnel spawned and starts at 0, so a gold pocket goes in
	/// path0 until a tunnel has set it.
	/// </summary>
	int tunnerOpenDoor = 0;
    /// <summary>
    /// The jetpack branch lays coin runs in the air until the projected jetpack end. The spring
    /// branch lays three-lane coin rows over the ground until it finds a gap, then places bonus
    /// items there.
    /// </summary>
    IEnumerator DispenseSpecialCoinPattern(Vector3 startingPoint, TomInGameObject.TYPE type, float duration, Transform parent)
    {
        PatternItemData patternItemData = PatternItemDataManager.Instance.GetPatternItemData(TomInGameObject.TYPE.Coin.ToString());

        var runner = ingameManager.m_runner;
        if (type == TomInGameObject.TYPE.Jetpack)
        {
            runner.GetSpeed(startingPoint.z);

            var pos = startingPoint;
            jetpackStartingZ = startingPoint.z;
			jetpackEndingTime = Time.time + duration;
            pos.y = TomInGameConfig.config.jetpackJumpHeight;
            // The integer Random.Range upper bound is exclusive, so the start lane is -1, 0 or 1.
            pos.x = UnityEngine.Random.Range(-1, 1 + 1);
            // The first coin of each run sits halfway between the previous lane and the new one.
            float previousX = pos.x;
            float currentX = pos.x;

            // The reason I am starting with 50 is just to avoid it from instantiating coins immediately at the start
            float pastZ = 50;
            int coinCount = 0;
            while (pastZ < GetJetpackEndingZ(runner))
            {
                // Each run is 12 × 2, 3 or 4, giving 24, 36 or 48 units. With a 3-unit coin gap
                // that is 8, 12 or 16 coins.
                float dz = coinGap * 4 * UnityEngine.Random.Range(2, 5 /*maxX:exclusive*/);

                // Sampled once per run. Coins past this z are skipped, but the loop still walks
                // the whole run.
                float lastZ = GetJetpackEndingZ(runner);

                for (float currentDZ = 0; currentDZ < dz; currentDZ += coinGap)
                {
                    pos.z = (pastZ + currentDZ) + startingPoint.z;
                    if (pos.z < lastZ)
                    {
                        if (currentDZ == 0)
                        {
                            pos.x = (currentX + previousX) / 2;
                        }
                        else
                        {
                            pos.x = currentX;
                        }
                        // Waits for the coin's platform before placing the next one, so the trail
                        // grows only as fast as the track.
                        yield return StartCoroutine(AddItem(patternItemData, pos, TomInGameObject.TYPE.Coin));
                        coinCount++;
                    }
                }
                // The old lane is kept so the next run's first coin can be put midway. The lane
                // then moves one step: inward at either edge, otherwise randomly left or right.
                previousX = currentX;
                // Clamp X
                if (currentX <= DynamicPlatform.minLineX)
                {
                    currentX += 1.0f;
                }
                else if (currentX >= DynamicPlatform.maxLineX)
                {
                    currentX -= 1.0f;
                }
                else
                {
                    currentX += (Util.CheckProbability(50) ? -1.0f : 1.0f);
                }
                pastZ += dz;
            }
        }
        else if (type == TomInGameObject.TYPE.Spring)
        {
            // Walks from 10 to under 1000 ahead of the start point, one coin gap per row.
            Vector3 pos = startingPoint;
            pos.y = TomInGameConfig.config.jetpackJumpHeight;
            float z = 10;
            while (z < 1000)
            {
                pos.z = z + startingPoint.z;
                // Wait until a platform has been created at this position
                if (DynamicPlatform.Instance.TheLatest().GetMax().z < pos.z)
                {
                    // Retries the same z next frame without advancing, until a platform reaches
                    // it.
                    yield return 0;
                    continue;
                }

                float platformHeight;
                var hasPlatform = runner.GetNextPositionHeight(pos.z, out platformHeight);

                // The coins float 1 unit above the height reported for that z.
                pos.y = platformHeight + 1f;
                for (pos.x = -1; pos.x <= 1; pos.x++)
                {
                    // Creating a patch of coins vertically between the gap from platform
                    if (hasPlatform)
                    {
                        AddItem(patternItemData, pos, TomInGameObject.TYPE.Coin, parent);
                    }
                }
                if (hasPlatform == false)
                {
                    // Called with Spring, so the bonus set uses the random 30 % per-lane branch.
                    AddBonusItemSet(pos, type, parent);
                    break;
                }
                else
                {
                    z += coinGap;
                }
            }
        }
        yield return 0;
    }

    /// <summary>
    /// For a jetpack, each of the three lanes gets one of four items. Each pick is removed from the
    /// list, so no item repeats and one is left out. For other types, each lane has a 30 % chance
    /// of an item. The picked entry is then replaced with Coin, so a later lane that lands on the
    /// same slot spawns a coin instead.
    /// </summary>
    void AddBonusItemSet(Vector3 pos, TomInGameObject.TYPE itemType, Transform parent) {
        if (itemType == TomInGameObject.TYPE.Jetpack)
        {
            // jetppack end.
            List<TomInGameObject.TYPE> itemset = new List<TomInGameObject.TYPE>() {
            TomInGameObject.TYPE.Magnet,
            TomInGameObject.TYPE.Shoes,
            TomInGameObject.TYPE.BigCoin,
            TomInGameObject.TYPE.DoubleScore
            };

            for (pos.x = -1; pos.x <= 1; pos.x++)
            {
                int index = UnityEngine.Random.Range(0, itemset.Count);

                var type = itemset[index];
                PatternItemData newItem = PatternItemDataManager.Instance.GetPatternItemData(type.ToString());
                AddItem(newItem, pos, itemset[index], parent);
				itemset.RemoveAt(index);
            }
        }
        else
        {
            TomInGameObject.TYPE[] itemset = new TomInGameObject.TYPE[] {
                TomInGameObject.TYPE.Jetpack,
                TomInGameObject.TYPE.Magnet,
                TomInGameObject.TYPE.Shoes,
                TomInGameObject.TYPE.BigCoin,
                TomInGameObject.TYPE.DoubleScore
            };

            for (pos.x = -1; pos.x <= 1; pos.x++)
            {
                if (Util.CheckProbability(30))
                {
                    int index = UnityEngine.Random.Range(0, itemset.Length);

                    var type = itemset[index];
                    PatternItemData newItem = PatternItemDataManager.Instance.GetPatternItemData(type.ToString());
                    AddItem(newItem, pos, itemset[index], parent);
                    itemset[index] = TomInGameObject.TYPE.Coin;
                }
            }
        }
    }

    /// <summary>
    /// Drops entries whose z is below the given z, working from the front and stopping at the first
    /// entry at or past it. This relies on the list being in ascending z order.
    /// </summary>
    public void Dispose(float z)
    {
        while (m_platformObjects.Count > 0)
        {
            var o = m_platformObjects[0];

            if (o.m_z >= z)
                break;

            m_platformObjects.RemoveAt(0);
        }
    }

    private void AddCoin(PatternItemData pItemData, Vector3 coinPos, float jumpLength, float obstacleZ)
    {
        // The incoming z is overwritten, so the run always starts at the obstacle z.
        coinPos.z = obstacleZ;

        // Lays coins every 2.5 units up to half the jump length. A jump length of 20 gives a limit
        // of +10 and coins at +0, 2.5, 5 and 7.5. Each coin waits for its platform through the
        // coroutine AddItem.
        while (coinPos.z < obstacleZ + jumpLength * 0.5f)
        {
            coinPos.y = 1;
            StartCoroutine(AddItem(pItemData, coinPos, TomInGameObject.TYPE.Coin));

            coinPos.z += 2.5f;
        }
    }

    // 패턴 배치를 코루틴으로 구현.
    private IEnumerator PlacePattern()
    {
        // 버스 정보 알아오기
        Bus[] lastBus = new Bus[3];
        // Per-lane flags for a "Slope" row on the current platform. They are reset whenever the
        // platform under obstacleZ changes.
        bool[] slopeLine = new bool[3];

        // Advances by one pattern unit per row, independent of platform boundaries.
        float obstacleZ = 0;
		PlatformNode pChecker = null;
        // 게임이 끝나지 전까진 반복.
        while (true)
        {
			PlatformNode p=	pChecker;
			// If there is no platform at obstacleZ, or obstacleZ is not below its far end, the
			// coroutine waits a frame and retries the same z.
			pChecker = DynamicPlatform.Instance.GetNode(new Vector3(0f, 0f, obstacleZ));

			if (pChecker == null || obstacleZ < pChecker.GetMax().z == false) {
				yield return null;
				continue;
			}

            // p is the node checked on the previous pass, so this is true on the first row of each
            // new platform.
            bool justChanged = p != pChecker;

            if (justChanged)
            {
                // 플랫폼이 바뀌자마자 슬로프맵 설정 초기화.
                for (int j = 0; j < slopeLine.Length; j++)
                    slopeLine[j] = false;
            }

            PlatformDataLoader.Row nextRow;
            var currentRow = GetPlatformRowData(pChecker, justChanged, out nextRow);

            string[] obstacleNames = { currentRow.path0, currentRow.path1, currentRow.path2 };
            // All three are null when the pattern has no row after this one.
            string[] nextObstacleNames = { nextRow == null ? null : nextRow.path0, nextRow == null ? null : nextRow.path1, nextRow == null ? null : nextRow.path2 };

            // 플랫폼 정보 추가
            PlatformObject _platformObject = new PlatformObject { m_z = obstacleZ, m_objectsName = obstacleNames };
            _platformObject.m_objs = new TomInGameObject[3];
            m_platformObjects.Add(_platformObject);

            // 슬로프 지정.
            for (int i = 0; i < _platformObject.m_objectsName.Length; i++)
            {
                if (_platformObject.m_objectsName[i] == "Slope")
                    slopeLine[i] = true;
            }

            for (int i = 0; i < obstacleNames.Length; i++)
            {
                // Lane index 0, 1 and 2 becomes x = -1, 0 and 1.
                Vector3 pos = new Vector3(i - 1, 0, obstacleZ);
                string patternName = obstacleNames[i];
                TomInGameObject.TYPE type = TomInGameObject.TYPE.None;

                // Looks up the full lane name, such as "B_c". A nonzero posY from the data
                // replaces the default height of 0.
                PatternItemData newItemData = PatternItemDataManager.Instance.GetPatternItemData(patternName);
                if (newItemData != null)
                {
                    type = newItemData.type;
                    if (newItemData.posY != 0)
                    {
                        pos.y = newItemData.posY;
                    }
                }

                // baseName = 목표 위치
                string baseName = patternName;
                if (!string.IsNullOrEmpty(baseName))
                {
                    // Only the part before the first underscore picks the case, so "B_c" is
                    // handled as "B" and "Coin" stays "Coin".
                    baseName = patternName.Split('_')[0];
                }

                switch (baseName)
                {
                    // When the next row's lane is "JO", the coins form an arc. Every other case
                    // gets a straight run from AddCoin over half a jump.
                    case "Coin":
                        {
                            Vector3 coinPos = new Vector3(0, 1, pos.z);

                            coinPos.x = pos.x;
                            if (nextRow != null)
                            {
                                var nextPath = nextObstacleNames[i];
                                if (nextPath == "JO")
                                {
                                    coinPos.y = 1;
                                    // No parent is passed, so these coins attach to the newest
                                    // platform right away instead of waiting the way AddCoin's
                                    // coins do.
                                    PlaceJumpCoins(ref coinPos, false);
                                }
                                else if (nextPath == "SO" || nextPath == "SO2")
                                {
                                    AddCoin(newItemData, coinPos, GetJumpLength(obstacleZ), obstacleZ);
                                }
                                else
                                {
                                    AddCoin(newItemData, coinPos, GetJumpLength(obstacleZ), obstacleZ);
                                }
                            }
                            else
                            {
                                AddCoin(newItemData, coinPos, GetJumpLength(obstacleZ), obstacleZ);
                            }
                        }
                        break;
                    case "B":
                    case "B2":
                    case "BS":
                    case "SB":
                        {
                            // Set to None so the generic spawn after the switch skips this lane.
                            // SetBus spawns the cars itself.
                            type = TomInGameObject.TYPE.None;
                            SetBus(pChecker.transform, patternName.Split('_'), ref lastBus, i, pos, _platformObject);
                        }
                        break;
                    case "r":
                    case "R":
                        {
                            type = TomInGameObject.TYPE.None;
                            // The angle is 1 for exactly "R", 1.5 for "R2", and 0 otherwise.
                            Transform t = DynamicPlatform.Instance.defaultPool.Spawn("Raft");
                            t.parent = pChecker.transform;

                            var script = t.GetComponent<Bus>();

                            float angle;
                            if (obstacleNames[i] == "R")
                                angle = 1f;
                            else
                                angle = obstacleNames[i] == "R2" ? 1.5f : 0;

                            script.Init(pos, angle, "Raft", false);
                        }
                        break;
                    case "Item":
                        {
                            List<TomInGameObject.TYPE> itemset = new List<TomInGameObject.TYPE>() {
                                TomInGameObject.TYPE.Jetpack
                            };

                            pos.y = 1;
                            // The list holds only Jetpack, so any name starting with "Item"
                            // becomes a jetpack.
                            type = patternName == null || patternName.StartsWith("Item") == false ? TomInGameObject.TYPE.None : itemset[UnityEngine.Random.Range(0, itemset.Count)];
                            if (type == TomInGameObject.TYPE.Spring)
                            {
                                pos.y = 0;
                            }
                        }
                        break;
                }

                // Coin lanes were already handled in the switch. Daily items are skipped once the
                // mission succeeds, weekly items when the manager disallows them, and None lanes
                // always.
                if (type == TomInGameObject.TYPE.Coin)
                    continue;
                if (type == TomInGameObject.TYPE.DailyItem && DailyMissionDataManager.Instance.CurrentMissionSuccess)
                    continue;
                if (type == TomInGameObject.TYPE.WeeklyItem && !GameDataManager.Instance.CanGenerateWeeklyEventItem())
                    continue;
                if (type == TomInGameObject.TYPE.None)
                    continue;

                var pT = AddItem(newItemData, pos, type, pChecker.transform);
                if (type == TomInGameObject.TYPE.LongBench)
                {
                    float gap = 3.5f;
                    // Puts coins at local z -3, 0 and 3, at height 3, as children of the bench.
                    for (float z = -3; z < gap; z += coinGap)
                    {
                        var coin = DynamicPlatform.Instance.defaultPool.Spawn("Coin");
                        coin.parent = pT;
                        coin.localPosition = new Vector3(0, 3, z);
                    }
                }

                if (type == TomInGameObject.TYPE.LongBenchJumpCoin)
                {
                    // The arc starts 5 units behind the object at height 2, with coins parented to
                    // it.
                    Vector3 _pos = new Vector3(0, 2, -5);
                    PlaceJumpCoins(ref _pos, false, pT);
                }

                if (type == TomInGameObject.TYPE.DailyItem)
                {
                    var item = pT.GetComponent<TomInGameItemAlphabet>();
                    item.SetLetter(ingameManager.GetDailyItemLetter());
                }
            }

            obstacleZ += TomInGameConfig.config.patternUnitSize;
        }
    }

    /// <summary>
    /// B, B2 and SB spawn two cars with an angle of 2 for B2 and 1 otherwise. BS spawns one car at
    /// angle 0. A car links to the lane's previous bus when that bus's target z plus a gap is past
    /// pos.z.
    /// </summary>
    public void SetBus(Transform t, string[] pName, ref Bus[] lastBus, int x, Vector3 pos, PlatformObject platformObject)
    {
        int amount = 1;
        bool specialCar = (pName[0] == "B" || pName[0] == "B2" || pName[0] == "SB");
        float angle;

        if (specialCar)
        {
            angle = pName[0] == "B2" ? 2.0f : 1f;
            amount = 2;
        }
        else
            angle = 0;

        bool oldBus = pName[0] == "SB";

        for (int i = 0; i < amount; i++)
        {
            Bus lastCar = null;
            // 앞에 버스가있으면 연결시키기.
            var lastCarDis = specialCar == true ? Bus.carLength * 0.7f : Bus.carLength * 1.5f;
            if (lastBus[x] != null && lastBus[x].GetTargetPosition().z + lastCarDis > pos.z)
                lastCar = lastBus[x];

            string strName;
            bool addRoofCoin;
            // A linked BS car copies the type of the car in front, so a chain keeps one look.
            if (pName[0] == "BS")
            {
                if (lastCar != null)
                    strName = lastCar.GetBusType();
                else
                    strName = Util.CheckProbability(50) ? "BusStatic2" : "BusStatic";

                addRoofCoin = true;
            }
            else if (oldBus)
            {
                if (lastCar == null)
                {
                    strName = "BusHead";
                }
                else
                    strName = "Bus";

                addRoofCoin = true;
            }
            else
            {
                strName = "Bus.Old";
                addRoofCoin = true;
            }


            var bus = DynamicPlatform.Instance.defaultPool.Spawn(strName);
            bus.parent = t;

            Bus carwithscript = bus.GetComponent<Bus>();
            // With two cars, the second is placed half a pattern unit forward: offsets 0 and
            // unit/2.
            carwithscript.Init(pos + Vector3.forward * (amount > 1 ? i * TomInGameConfig.config.patternUnitSize / amount : 0f), angle, strName, oldBus);
            if (lastCar != null)
                carwithscript.Link(lastCar);

            // Updated per car, so the second car links to the first. The array lives across
            // PlacePattern rows, which lets chains span units.
            lastBus[x] = carwithscript;

            // With two cars, the slot ends up holding the second one.
            platformObject.m_objs[x] = carwithscript;

            // 버스에 코인 지정.
            if (pName.Length > 1)
            {
                if (String.Compare(pName[1], "Jc") == 0)
                {
                    Vector3 _pos = new Vector3(0, Bus.carHeight, -5);
                    PlaceJumpCoins(ref _pos, false, bus);
                }
                else if (String.Compare(pName[1], "c") == 0)
                {
                    carwithscript.AddRoofCoins(addRoofCoin);
                }
            }
        }
    }

    // Jump Coins
    public float GetJumpLength(float z)
    {
        // The jump length is the jump duration times the speed at z. For example, 0.8 s at speed
        // 25 gives 20 units.
        return ingameManager.m_runner.CalculateJumpDuration() * ingameManager.m_runner.GetSpeed(z);
    }

	public void PlaceJumpCoins(ref Vector3 startPos, bool half, Transform parent=null)
    {
        // The arc covers half a jump. For a jump of 20, the arc spans 10 units.
        float jumpLength = GetJumpLength (startPos.z);
		jumpLength *= 0.5f;

		Vector3 pos = startPos;
		while (pos.z < startPos.z + jumpLength)
		{
			float jumpHeight = TomInGameConfig.config.jumpHeight;
			// The parabola is scaled so the peak reaches jumpHeight above the start at the arc's
			// middle and returns to the start height at both ends. With span 10 and height 2,
			// gradient is 2/25 = 0.08. Offset 0 gives y = start, offset 5 gives start + 2, and
			// coins fall at 0, 1.5 … 9, making seven coins.
			float gradient = jumpHeight / ((jumpLength / 2f) * (jumpLength / 2f));

			pos.y = startPos.y + -Mathf.Pow(pos.z - startPos.z - (jumpLength * 0.5f), 2f) * gradient + jumpHeight;

            PatternItemData pattern = PatternItemDataManager.Instance.GetPatternItemData(TomInGameObject.TYPE.Coin.ToString());
			// With a parent, the coin is marked as a child, so pos is kept as its local position.
			AddItem(pattern, pos, TomInGameObject.TYPE.Coin, parent, parent != null);

			pos.z += coinGapJump;
		}

		// startPos is handed back at the first z past the arc.
		startPos = pos;
	}

    public void AddSpecialCoinPattern(Vector3 startingPoint, TomInGameObject.TYPE type, float duration, Transform parent)
    {
        // Runs on this component, so Init's StopAllCoroutines also cancels a running special
        // pattern.
        StartCoroutine(DispenseSpecialCoinPattern(startingPoint, type, duration, parent));
    }
}

/// <summary>
/// Singleton that turns the platform CSV into named patterns of three-lane rows, grouped by name so
/// GetPattern can pick among several with the same name.
/// </summary>
public class PlatformDataLoader : DataLoader
{
    public class RowCSV : CSV2ClassBase
    {
        public string path0 { get; private set; }
        public string path1 { get; private set; }
        public string path2 { get; private set; }
    }

    // 행 하나 단위.
    public class Row
    {
        // 몇 번째 줄인지 기록 합니다. 적용된 패턴명 단순화시 기존 csv파일에서 라인 확인이 쉽도록 하기위함.
        public int lineNo;
        // 패턴별로 세개의 path(path0, path1, path2) 정보가 적용됩니다. name도 있지만 미사용합니다.

        public string path0;
        public string path1;
        public string path2;

        /// <summary>
        /// Copies only the three lanes. SetData assigns lineNo afterwards.
        /// </summary>
        public Row(RowCSV csvInfo)
        {
            path0 = csvInfo.path0;
            path1 = csvInfo.path1;
            path2 = csvInfo.path2;
        }
    }

    // 패턴 단위.
    public class Pattern
    {
        public string name;
        /// <summary>
        /// Held in CSV order. GetPlatformRowData reverses this order when it enqueues.
        /// </summary>
        public Row[] rows;
    }

    /// <summary>
    /// Created on first access through Instance, so Instance never returns null.
    /// </summary>
    static PlatformDataLoader s_objSingleton;

    // name으로 그룹핑했을때 세부 데이터가 누적됩니다.
    // 기획이 하나의 이름에 여러 패턴을 넣어 놓았기때문에 비슷한 패턴을 csv데이터에 그룹핑하여 기입하도록 합니다.
    // 이런 경우를 고려해 List 구조외에 Dictionary를 elementary로 사용.
    Dictionary<string, List<Pattern>> m_patterns = new Dictionary<string, List<Pattern>>();

    #region singleton
    private PlatformDataLoader()
    {
    }

    public static PlatformDataLoader Instance
    {
        get
        {
            if (s_objSingleton == null)
            {
                s_objSingleton = new PlatformDataLoader();
            }
            return s_objSingleton;
        }
    }
    #endregion

    /// <summary>
    /// Drops every pattern. GetPattern then returns null for any name until SetData runs again.
    /// </summary>
    public override void DataClear()
    {
        m_patterns.Clear();
    }

    // 첫 셀은 name으로 인식, 입력이 없으면 default로 넣습니다.
    // nameE 노트가 등장할때가 각 패턴의 종료 지점으로 봅니다.
    public override void SetData(string strCSV)
    {
        // Each "Name" row sets the name from path1. Ordinary rows accumulate, and an "E" row
        // closes the pattern under that name, or under "" when none was given. An "E" with no rows
        // keeps the pending name for the next pattern. Rows after the last "E" are discarded.
        Debug.Log("Platform Data Loaded : " + strCSV);
        CSV2Class<RowCSV> csv = new CSV2Class<RowCSV>();
        csv.Load(strCSV);

        List<Row> list = new List<Row>();
        foreach (RowCSV d in csv.All)
        {
            list.Add(new Row(d));
        }

        #region init patterns from Rows
        List<Row> rows = new List<Row>();
        string patternName = string.Empty;
        int defaultPatternCount = 0;
        for (int i = 0; i < list.Count; i++)
        {
            Row r = list[i];
            // The first data row, list[0], gets 2.
            r.lineNo = i + 2;   // 행번호는 0이 아니라 1부터 이뉴가 있기에 2라고 계산
            if (r.path0 == "Name")
            {
                patternName = r.path1;
            }
            else if (r.path0 == "E")
            {
                if (rows.Count > 0)
                {
                    Pattern p = new Pattern();
                    // The noname_N label lives only in Pattern.name. The dictionary key stays "",
                    // which is where GetRandomNormalPattern looks.
                    p.name = patternName != string.Empty ? patternName : string.Format("noname_{0}", ++defaultPatternCount);
                    p.rows = rows.ToArray();
                    rows.Clear();
                    if (m_patterns.ContainsKey(patternName) == false)
                    {
                        m_patterns[patternName] = new List<Pattern>();
                    }
                    m_patterns[patternName].Add(p);
                    patternName = string.Empty;
                }
            }
            else
            {
                rows.Add(r);
            }
        }
        #endregion
    }

    // Key가 ""로 되어 있는 일반 패턴 계열 List에서 재생할 하나가 랜덤 선정됩니다.
    public Row[] GetRandomNormalPattern()
    {
        // The indexer throws KeyNotFoundException if no unnamed pattern was loaded. Any list that
        // exists holds at least one pattern, because lists are only created just before an add.
        var list = m_patterns[string.Empty];

        return list[UnityEngine.Random.Range(0, list.Count)].rows;
    }

    /// <summary>
    /// Picks one of the same-named patterns at random. It returns null for an unknown name, which
    /// callers check before falling back.
    /// </summary>
    public Row[] GetPattern(string name)
    {
        if (m_patterns.ContainsKey(name))
        {
            var list = m_patterns[name];
            return list[UnityEngine.Random.Range(0, list.Count)].rows;
        }
        return null;
    }
}
