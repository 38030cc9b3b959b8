using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the lobby character toward the player's touch while the interaction is on, and back to
/// its rest pose when it is off or nothing touches.
/// </summary>
public class LookAtController : MonoBehaviour
{
	private static bool interactionEnable = true;

	// Largest turn, in degrees, to either side and up or down.
	private const float maxAngle = 30f;

	private const float turnSpeed = 5f;

	private Quaternion restRotation;

	private void Awake()
	{
		restRotation = base.transform.localRotation;
	}

	public static void SetInteractionEnable(bool enable)
	{
		interactionEnable = enable;
	}

	private void Update()
	{
		Quaternion target = restRotation;
		if (interactionEnable && Input.touchCount > 0)
		{
			// The touch's offset from the screen centre, -1 to 1 on each axis, becomes a turn of
			// up to maxAngle.
			Vector2 position = Input.GetTouch(0).position;
			float x = Mathf.Clamp(position.x / Screen.width * 2f - 1f, -1f, 1f);
			float y = Mathf.Clamp(position.y / Screen.height * 2f - 1f, -1f, 1f);
			target = restRotation * Quaternion.Euler(-y * maxAngle, x * maxAngle, 0f);
		}
		base.transform.localRotation = Quaternion.Slerp(base.transform.localRotation, target, Time.deltaTime * turnSpeed);
	}
}
