/*
 * Base for localized components. On Start each one subscribes to language changes and passes the
 * phrase for CategoryId and PhraseId to UpdateDisplay, and it does this again on every change.
 */
namespace tangent.gamelib.localization.component
{
	using tangent.gamelib.localization;
	using UnityEngine;

	public abstract class LocalizedBehaviour : MonoBehaviour
	{
		public string CategoryId;
		public string PhraseId;

		public abstract void UpdateDisplay(LocalizationPhrase _phrase);

		public void Start()
		{
			LocalizationManager.Instance.OnLanguageChanged += OnLanguageChanged;
			OnPropertyChanged();
		}

		private void OnDestroy()
		{
			LocalizationManager.Instance.OnLanguageChanged -= OnLanguageChanged;
		}
		
		private void OnPropertyChanged()
		{
			UpdateDisplay(LocalizationManager.Instance.GetPhrase(CategoryId, PhraseId));
		}

		private void OnLanguageChanged()
		{
			// Unity's overloaded == reports a destroyed component as null, so a stale handler
			// unsubscribes itself.
			if (this == null || gameObject == null)
			{
				LocalizationManager.Instance.OnLanguageChanged -= OnLanguageChanged;
			}
			else
			{
				OnPropertyChanged();
			}
		}
	}
}
