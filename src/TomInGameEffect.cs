/*
 * Keeps a spawned effect pinned to a target at a local offset. It copies the target's position and
 * rotation in LateUpdate, so it follows the target's movement for that frame, and each respawn
 * clears the target.
 */
using UnityEngine;

public class TomInGameEffect : MonoBehaviour
{
	private Transform target;

	private Vector3 offset;

	private void Start()
	{
	}

	public void SetTarget(Transform t, Vector3 o)
	{
		target = t;
		offset = o;
		UpdateTransform();
	}

	private void UpdateTransform()
	{
		if (target != null)
		{
			base.transform.position = target.TransformPoint(offset);
			base.transform.rotation = target.rotation;
		}
	}

	private void LateUpdate()
	{
		UpdateTransform();
	}

	public void OnSpawned()
	{
		target = null;
	}
}
