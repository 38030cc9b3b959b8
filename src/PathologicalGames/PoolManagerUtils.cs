using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManagerUtils
	{
		/// <summary>
		/// Handles activation/deactivation in a way supported by all Unity versions.
		/// </summary>
		internal static void SetActive(GameObject obj, bool state)
		{
			obj.SetActive(state);
		}
		
		/// <summary>
		/// Handles checking activeInHierarchy supported by all Unity versions.
		/// </summary>
		internal static bool activeInHierarchy(GameObject obj)
		{
			// This is false whenever any parent is inactive, even if the object's own flag is set.
			return obj.activeInHierarchy;
		}
	}       
}
