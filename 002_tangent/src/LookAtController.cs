using UnityEngine;

/// <summary>
/// Makes the lobby character look at the touch point while the interaction is enabled.
/// </summary>
public class LookAtController : MonoBehaviour
{
	private static bool interactionEnable = true;

	public static void SetInteractionEnable(bool enable)
	{
		interactionEnable = enable;
	}
}
