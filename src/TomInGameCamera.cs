/*
 * Turns the runner's platform position into a camera base position and rotation, placed relative
 * to a stored in-game center, and picks a view mode for tunnels and bridges. Init must run first:
 * it places the base at the target, resets the offsets and stores the center and rotation.
 * UpdateCameraBase then builds every position and look target from that center. Each call it reads
 * the runner, eases cameraY toward a height chosen from the runner's jump and movement state, and
 * moves the base only while the runner is running.
 */
using UnityEngine;

public class TomInGameCamera : MonoBehaviour
{
	public static TomInGameCamera Instance;

	public Transform m_cameraBase;

	public TomRunnerController m_target;

	private float cameraY;

	private float cameraX;

	private Vector3 cameraTargetOffset;

	private Vector3 currentCameraTargetOffset;

	private Vector3 ingameCenter;

	private Quaternion ingameRot;

	private float tunnelViewTimer;

	private int viewType;

	private void Awake()
	{
		Instance = this;
	}

	public void SetInGameCenter(Vector3 center, Quaternion rot)
	{
		ingameRot = rot;
		ingameCenter = center;
	}

	public Vector3 GetInGameCenter()
	{
		return ingameCenter;
	}

	public Quaternion GetInGameRotation()
	{
		return ingameRot;
	}

	public void UpdateCameraBase()
	{
		float deltaTime = Time.deltaTime;
		Vector3 platformPos = m_target.GetPlatformPos();
		float x = platformPos.x;
		// cameraX is 0.8 of the platform x and is scaled by 3.3 below, so x = 1 gives a sideways
		// offset of 2.64 along the target's right axis.
		cameraX = x * 0.8f;
		float targetY = cameraY;
		float followSpeed = 5f;
		TomRunnerController.JUMPTYPE jumpType = m_target.GetJumpType();
		// When the runner is not going down, a grounded runner is followed at speed 10 toward the
		// platform height. Airborne pogo jumps, Delay movement and ordinary jumps are followed at
		// 100 toward that height minus sphereRadius. Shoes jumps use the default 5, and SPECIAL
		// jumps keep targetY at the current cameraY, so the camera holds still. While going down,
		// the camera drops at 100 only if it is above the platform.
		if (!m_target.isGoingDown)
		{
			if (m_target.isGrounded)
			{
				followSpeed = 10f;
				targetY = platformPos.y;
			}
			else if (jumpType == TomRunnerController.JUMPTYPE.POGO)
			{
				followSpeed = 100f;
				targetY = platformPos.y - TomRunnerController.sphereRadius;
			}
			else if (m_target.m_movingType == TomRunnerController.MovingType.Delay)
			{
				followSpeed = 100f;
				targetY = platformPos.y - TomRunnerController.sphereRadius;
			}
			else if (jumpType == TomRunnerController.JUMPTYPE.SHOES)
			{
				targetY = platformPos.y - TomRunnerController.sphereRadius;
			}
			else if (m_target.GetJumpType() != TomRunnerController.JUMPTYPE.SPECIAL)
			{
				followSpeed = 100f;
				targetY = platformPos.y - TomRunnerController.sphereRadius;
			}
		}
		else if (cameraY > platformPos.y)
		{
			followSpeed = 100f;
			targetY = platformPos.y;
		}
		// The step scales with speedRatio: deltaTime 0.02, speed 10 and ratio 1 move cameraY at
		// most 0.2 this frame.
		cameraY = Mathf.MoveTowards(cameraY, targetY, deltaTime * followSpeed * m_target.speedRatio);
		if (m_cameraBase != null && m_target.running)
		{
			Transform targetTransform = m_target.transform;
			Vector3 basePosition = ingameCenter + targetTransform.right * cameraX * 3.3f * 1f + cameraY * m_target.GetGravity();
			m_cameraBase.position = basePosition;
			// After Init both offsets are forward * 100, so the look target sits 100 units ahead
			// of the center along the target's forward axis.
			currentCameraTargetOffset = Vector3.MoveTowards(currentCameraTargetOffset, cameraTargetOffset, 10f);
			Vector3 lookTarget = ingameCenter + targetTransform.forward * currentCameraTargetOffset.z + targetTransform.up * currentCameraTargetOffset.y + targetTransform.right * currentCameraTargetOffset.x;
			m_cameraBase.rotation = Quaternion.LookRotation(lookTarget - basePosition, targetTransform.up);
		}
		PlatformBuilder.PlatformObject platformObject = DynamicPlatform.Instance.GetPlatformObject(platformPos.z + 10f);
		PlatformNode platform = m_target.GetPlatform();
		if (!(platform != null))
		{
			return;
		}
		// A tunnel is recognised only by the exact object name.
		bool isTunnel = platform.name == "tunnel_mini";
		bool isBouncing = m_target.m_movingType == TomRunnerController.MovingType.Delay || jumpType == TomRunnerController.JUMPTYPE.POGO;
		bool hasBridge = platformObject?.m_objectsName != null && global::System.Array.Find(platformObject.m_objectsName, (string objectName) => objectName != null && objectName.Contains("Bridge")) != null;
		bool isOnBridge = !isBouncing && m_target.isOnTheGround && hasBridge;
		// On a bridge or in a mini tunnel below shoesJumpHeight, the lane comes from the raw x:
		// above 0.5 gives 3, below -0.5 gives 1, and anything else gives 2.
		if ((isOnBridge || isTunnel) && platformPos.y < TomInGameConfig.config.shoesJumpHeight)
		{
			if (x > 0.5f)
			{
				viewType = 3;
			}
			else if (x < -0.5f)
			{
				viewType = 1;
			}
			else
			{
				viewType = 2;
			}
			// The 0.1 s timer keeps the lane view for a short while after the condition ends, so
			// short gaps do not flicker back to view 0.
			tunnelViewTimer = 0.1f;
		}
		else
		{
			if (tunnelViewTimer > 0f)
			{
				tunnelViewTimer -= deltaTime;
				if (tunnelViewTimer <= 0f)
				{
					viewType = 0;
				}
			}
			else
			{
				viewType = 0;
			}
		}
	}

	public void Init()
	{
		if (m_cameraBase != null)
		{
			m_cameraBase.position = m_target.transform.position;
			m_cameraBase.rotation = Quaternion.identity;
		}
		cameraX = 0f;
		tunnelViewTimer = 0f;
		currentCameraTargetOffset = (cameraTargetOffset = Vector3.forward * 100f);
		SetInGameCenter(m_target.transform.position, m_target.transform.rotation);
	}
}
