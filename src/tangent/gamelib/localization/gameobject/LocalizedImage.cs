/*
 * An empty class declaration with no fields, methods or behavior.
 */
using UnityEngine;
using UnityEngine.UI;

namespace tangent.gamelib.localization.gameobject
{
	public class LocalizedImage
	{
	}
}
