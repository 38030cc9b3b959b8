/*
 * Marks one setter among all instances as active. The first one enabled claims a static slot and
 * clears it on disable. Others enabled meanwhile stay inactive until they are enabled again.
 */
using UnityEngine;

namespace tangent.gamelib.localization.gameobject
{
	[ExecuteInEditMode]  
	public class LocalizationLanguageSetter : MonoBehaviour
	{
		private static LocalizationLanguageSetter currentActiveInstance;
		
		public string Language;
		
		public bool IsActive { get { return currentActiveInstance == this; } }
		
		protected virtual void OnEnable()
		{
			if (currentActiveInstance == null)
			{	
				currentActiveInstance = this;
			}
		}
		
		protected virtual void OnDisable()
		{
			if (currentActiveInstance == this)
			{
				currentActiveInstance = null;
			}
		}
	}
}
