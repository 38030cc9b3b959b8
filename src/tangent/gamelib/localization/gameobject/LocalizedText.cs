/*
 * An empty class declaration with no fields, methods or behavior.
 */
using UnityEngine;

namespace tangent.gamelib.localization.gameobject
{
    public class LocalizedText
    {
    }
}
