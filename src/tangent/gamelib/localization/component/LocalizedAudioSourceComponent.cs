/*
 * Sets the attached AudioSource's clip from the phrase's object, or to FallbackAudioClip or null
 * when no phrase is found.
 */
using System;
using UnityEngine;

namespace tangent.gamelib.localization.component
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(AudioSource))]
	[AddComponentMenu("TalmeTor/Localized Audio Source Component")]
	public class LocalizedAudioSourceComponent : LocalizedBehaviour
	{
		public bool AllowFallback;
		public AudioClip FallbackAudioClip;

		public override void UpdateDisplay(LocalizationPhrase _phrase)
		{
			AudioSource audioSourceComponent = GetComponent<AudioSource>();

			if (_phrase != null)
			{
				// An object that is not an AudioClip, such as a text phrase's, gives a null clip
				// and skips the fallback.
				audioSourceComponent.clip = _phrase.Object as AudioClip;
			}
			else if (AllowFallback == true)
			{
				audioSourceComponent.clip = FallbackAudioClip;
			}
			else
			{
				audioSourceComponent.clip = null;
			}
		}
	}
}
