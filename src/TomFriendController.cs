/*
 * Companion runner that follows the player and plays on its own. distanceGap is eased through a
 * Transistor. Each step, when the Transistor is idle and the gap is below 10, the gap is moved up
 * by 1. AutoPlay reads the platform five units ahead to change lanes, slide or jump.
 * SetFriendAndStartRunning starts it at a given z, Shaked pulls it closer, and RunAway pushes it
 * away before hiding it.
 */
using System.Collections;
using UnityEngine;

public class TomFriendController : TomRunnerController
{
	/// <summary>
	/// Gap set at start, which the friend climbs back to after Shaked.
	/// </summary>
	private readonly float maxDistance = 10f;

	private Util.Transistor distanceGapUpdater = new Util.Transistor();

	public Animator m_toyAnimator;

	private bool isRunning;

	private PlatformBuilder.PlatformObject m_focusedPlatformObject;

	private void Awake()
	{
		base.Awake();
	}

	private void OnEnable()
	{
		Init();
	}

	private void OnDisable()
	{
		// Stops FixedUpdate work; RunawayProcess reaches this by deactivating the object.
		isRunning = false;
	}

	private void OnStateChanged(InGameManager.STATE state)
	{
		switch (state)
		{
		case InGameManager.STATE.START_INGAME:
			m_toyAnimator.Play("ToyStartGame");
			break;
		case InGameManager.STATE.READY:
		case InGameManager.STATE.CONFIRM_ENEDED:
		case InGameManager.STATE.REVIVE:
			m_toyAnimator.Play("ToyIdle");
			break;
		}
	}

	public void SetFriendAndStartRunning(float startZ)
	{
		distanceGapUpdater.Move(maxDistance, 1f);
		distanceGap = maxDistance;
		Init();
		platformPos.z = startZ;
		StartRun();
		m_toyAnimator.Play("ToyFly");
		isRunning = true;
	}

	public void RunAway()
	{
		StartCoroutine(RunawayProcess());
	}

	private IEnumerator RunawayProcess()
	{
		// Widens the gap to 50, then hides the friend after one second.
		distanceGapUpdater.Move(50f, 1f);
		yield return new WaitForSeconds(1f);
		base.gameObject.SetActive(false);
	}

	private void FixedUpdate()
	{
		if (isRunning)
		{
			if (running)
			{
				gameManager.m_runner.GetPlatformPos();
			}
			base.FixedUpdate();
			// After Shaked, the gap climbs back one unit per move, for example from 3 through 4, 5
			// and so on up to 10.
			if (!distanceGapUpdater.IsTransitioning() && distanceGap < maxDistance)
			{
				distanceGapUpdater.Move(distanceGap + 1f, 1f);
			}
			distanceGap = distanceGapUpdater.Update();
			AutoPlay();
		}
	}

	private void AutoPlay()
	{
		bool isSideMoving = m_sideMoveData.IsTransitioning();
		Vector3 probeStart = base.transform.position + gravity * (TomRunnerController.sphereRadius + stepOffset);
		// Reacts only once per new platform object, looked up five units ahead.
		PlatformBuilder.PlatformObject platformObject = DynamicPlatform.Instance.GetPlatformObject(platformPos.z + 5f);
		if (m_focusedPlatformObject != platformObject && platformObject != null)
		{
			m_focusedPlatformObject = platformObject;
			// Lanes -1, 0 and 1 map to m_objectsName indexes 0, 1 and 2 through lane + 1.
			int lane = (int)platformPos.x;
			for (int i = 0; i < m_focusedPlatformObject.m_objectsName.Length; i++)
			{
				// Moves toward a lane marked "L" within one lane of the current one, and the last
				// match wins. For example, lane 0 with "L" at index 2 gives lane 1.
				if (m_focusedPlatformObject.m_objectsName[i] == "L" && Mathf.Abs(i - 1 - lane) <= 1)
				{
					lane = i - 1;
				}
			}
			string key = m_focusedPlatformObject.m_objectsName[lane + 1];
			string type = key;
			if (!string.IsNullOrEmpty(type))
			{
				// Only the prefix before '_' picks the reaction, so "B_2" is treated as "B".
				type = key.Split('_')[0];
			}
			switch (type)
			{
			case "FN":
			case "DropB":
			case "B":
			case "B2":
			case "BS":
			case "SB":
				// Dodges only on non-slope footing while not already moving sideways. A hit on the
				// 5-unit probe to the right sends it left; otherwise it goes right or left with
				// even odds.
				if (m_footholdObject != null && m_footholdObject.m_type != TomInGameObject.TYPE.Slope && !isSideMoving)
				{
					if (CheckCollision(probeStart, probeStart + base.transform.right * 5f).collider != null)
					{
						lane--;
						break;
					}
					if (CheckCollision(probeStart, probeStart + base.transform.right * 5f).collider == null && Util.CheckProbability(50f))
					{
						lane++;
					}
					else
					{
						lane--;
					}
				}
				break;
			case "P":
				// Goes right if the probe to the right is clear, otherwise left.
				if (CheckCollision(probeStart, probeStart + base.transform.right * 5f).collider == null)
				{
					lane++;
				}
				else
				{
					lane--;
				}
				break;
			case "SO":
			case "SO2":
			case "Slope":
				Down();
				break;
			case "JO":
			case "FL":
			case "FR":
			case "FB":
			case "LB":
				Up();
				break;
			}
			// Issues at most one lane move toward the chosen lane.
			float targetX = m_sideMoveData.GetTargetX();
			if (!isSideMoving)
			{
				// Left when the side-move target x is above the chosen lane, Right when below, and
				// no move when they are equal.
				if (targetX > lane)
				{
					Left();
					return;
				}
				if (targetX < lane)
				{
					Right();
					return;
				}
			}
		}
	}

	public void Shaked()
	{
		// Pulls the gap in by 7 with a floor of 0.2, so 10 becomes 3 and 5 becomes 0.2.
		distanceGapUpdater.Move(Mathf.Max(0.2f, distanceGap - 7f), 0.1f, Util.Transistor.Mode.X2);
		PlayAnimation("Shaked");
	}
}
