/*
 * A breakable pooled obstacle. It caches its collider and animator once, then re-enables the
 * collider and plays Idle on each spawn. StartDestroy plays the crush sound and the Destroy
 * animation and despawns it 2 seconds later.
 */
using UnityEngine;
using tangent.callerel.sound;

public class TomInGameDestroyable : TomInGameObject
{
	private Collider collider;

	private Animator animator;

	private float destroyTimer;

	private void Awake()
	{
		collider = base.gameObject.GetComponent<Collider>();
		animator = base.gameObject.GetComponent<Animator>();
	}

	public void OnSpawned()
	{
		collider.enabled = true;
		animator.Play("Idle");
	}

	public void OnDespawned()
	{
	}

	public void StartDestroy()
	{
		SoundManager.Instance.PlayEffect(SoundManager.EFFECT.BoxCrush);
		animator.Play("Destroy");
		Despawn(2f);
	}
}
