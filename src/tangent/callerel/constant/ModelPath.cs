/*
 * Gives folder prefixes for character, vehicle, item and toy prefabs; each ends in a slash so a
 * prefab name can be appended directly.
 */
using UnityEngine;

namespace tangent.callerel.constant
{
public class ModelPath
{
	public const string		CHARACTER				= "ArtResources/Prefabs/Character/";
	public const string		VEHICLE					= "ArtResources/Prefabs/Wing/";
	public const string		ITEM					= "ArtResources/Prefabs/Item/";
    public const string     TOY                     = "ArtResources/Prefabs/Toy/";
}
}
