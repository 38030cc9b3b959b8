/*
 * Sets the attached UI Image's sprite from the phrase's object, or to FallbackSprite or null when
 * no phrase is found.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.gamelib.localization.component
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(Image))]
	[AddComponentMenu("TalmeTor/Localized Image Component")]
	public class LocalizedImageComponent : LocalizedBehaviour
	{
		public bool AllowFallback;
		public Sprite FallbackSprite;

		public override void UpdateDisplay(LocalizationPhrase _phrase)
		{
			Image imageComponent = GetComponent<Image>();

			if (_phrase != null)
			{
				// An object that is not a Sprite, such as a text phrase's, gives a null sprite and
				// skips the fallback.
				imageComponent.sprite = _phrase.Object as Sprite;
			}
			else if (AllowFallback == true)
            {
				imageComponent.sprite = FallbackSprite;
			}
			else
            {
				imageComponent.sprite = null;
			}
		}
	}
}
