/*
 * Empty ScriptableObject type that adds no fields or methods.
 */
using UnityEngine;

public class IKeyChainPluginPath : ScriptableObject
{
}
