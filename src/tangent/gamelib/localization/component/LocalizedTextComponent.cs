/*
 * Writes the phrase's text into the attached UI Text, or FallbackText when allowed, or else a
 * visible marker.
 */
using UnityEngine;
using UnityEngine.UI;

namespace tangent.gamelib.localization.component
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(Text))]
	[AddComponentMenu("TalmeTor/Localized Text Component")]
	public class LocalizedTextComponent : LocalizedBehaviour
	{
		public bool AllowFallback;
		public string FallbackText;

		public override void UpdateDisplay(LocalizationPhrase _phrase)
		{
			Text textComponent = GetComponent<Text>();

			if (_phrase != null)
			{
				textComponent.text = _phrase.Text;
			}
			else if (AllowFallback == true)
			{
				textComponent.text = FallbackText;
			}
			else
			{
				// This marker shows on screen that the ids did not resolve.
				textComponent.text = "@@@@@";
			}
		}
	}
}
