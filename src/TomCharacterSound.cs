/*
 * Plays Tom's reaction sounds through the AudioSource on the same GameObject. Pokes, collisions,
 * knock-downs and jumps pick a random clip and play only when effect sounds are on. Purring loops
 * until PlayPurrEnd.
 */
using tangent.callerel.sound;
using UnityEngine;

public class TomCharacterSound : MonoBehaviour
{
	public AudioClip[] m_legs;

	public AudioClip[] m_head;

	public AudioClip[] m_knockDown;

	public AudioClip m_purr;

	public AudioClip m_purrEnd;

	public AudioClip[] m_collision;

	public AudioClip[] m_belly;

	public AudioClip[] m_jump;

	private AudioSource audioSource;

	public void PlayPurring()
	{
		audioSource.clip = m_purr;
		audioSource.loop = true;
		audioSource.Play();
	}

	public void PlayPurrEnd()
	{
		audioSource.Stop();
		// Stops the loop and plays the end clip as a one-shot, which leaves the source's clip
		// unchanged.
		audioSource.PlayOneShot(m_purrEnd);
	}

	public void PlayCollision()
	{
		Play(GetRandomOne(m_collision));
	}

	public void PlayLegPoke()
	{
		Play(GetRandomOne(m_legs));
	}

	public void PlayHeadPoke()
	{
		Play(GetRandomOne(m_head));
	}

	public void PlayBellyPoke()
	{
		Play(GetRandomOne(m_belly));
	}

	public void PlayKnockDown()
	{
		Play(GetRandomOne(m_knockDown));
	}

	public void PlayJump()
	{
		Play(GetRandomOne(m_jump));
	}

	private void Play(AudioClip c)
	{
		if (SoundManager.Instance.IsEffectSound)
		{
			// Replacing the clip and clearing loop also cuts off any purring in progress.
			audioSource.clip = c;
			audioSource.loop = false;
			audioSource.Play();
		}
	}

	private AudioClip GetRandomOne(AudioClip[] clips)
	{
		// Integer Random.Range excludes its max, so a 3-clip array gives indexes 0 to 2; an empty
		// array throws.
		return clips[Random.Range(0, clips.Length)];
	}

	private void Awake()
	{
		audioSource = base.gameObject.GetComponent<AudioSource>();
	}
}
