/*
 * In play mode, each direct child is laid out and baked if it is a PlatformNode, registered as a
 * prefab pool in the "Default" pool, then deactivated.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlatformPoolRegister : MonoBehaviour
{
	void Awake()
	{
		if (Application.isPlaying)
		{
			foreach (Transform child in transform)
			{
                PlatformNode pn = child.GetComponent<PlatformNode>();
                if(pn!= null)
                {
                    pn.Setup();
                    pn.Bake();
                }
                // Every child is registered, PlatformNode or not.
                PathologicalGames.PoolManager.Pools["Default"].CreatePrefabPool(new PathologicalGames.PrefabPool(child));
				child.gameObject.SetActive(false);
			}
		}
	}
}
