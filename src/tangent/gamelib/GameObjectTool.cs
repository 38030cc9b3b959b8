using UnityEngine;

namespace tangent.gamelib
{
	public static class GameObjectTool
	{
		/// <summary>
		/// Copies objSource under tfmParent at the parent's origin with scale 1. The copy is
		/// activated when bActive is set; otherwise it keeps the source's active state.
		/// </summary>
		public static GameObject CreateAndAttach(GameObject objSource, Transform tfmParent, bool bActive = false)
		{
			GameObject objNew = Object.Instantiate(objSource);

			Transform tfm = objNew.transform;
			tfm.SetParent(tfmParent, false);
			tfm.localScale = Vector3.one;
			tfm.localPosition = Vector3.zero;

			if (bActive == true)
			{
				objNew.SetActive(true);
			}

			return objNew;
		}

		/// <summary>
		/// Detaches and destroys every child, so the parent is empty at once.
		/// </summary>
		public static void RemoveAllChild(this Transform tfmParent)
		{
			// From the last child down, since detaching a child lowers childCount.
			for (int i = tfmParent.childCount - 1; i >= 0; i--)
			{
				Transform tfmChild = tfmParent.GetChild(i);
				tfmChild.SetParent(null);
				Object.Destroy(tfmChild.gameObject);
			}
		}

		/// <summary>
		/// Deactivates every direct child; the children stay in place for reuse.
		/// </summary>
		public static void DisableAllChild(this Transform tfmParent)
		{
			for (int i = 0; i < tfmParent.childCount; i++)
			{
				tfmParent.GetChild(i).gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// The first direct child, in sibling order, that is itself inactive; null when all are
		/// active.
		/// </summary>
		public static GameObject FindFirstSelfInactiveChild(this Transform tfmParent)
		{
			for (int i = 0; i < tfmParent.childCount; i++)
			{
				GameObject objChild = tfmParent.GetChild(i).gameObject;
				if (objChild.activeSelf == false)
				{
					return objChild;
				}
			}

			return null;
		}
	}
}
