/*
 * Declares a class whose only member is an empty public constructor.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib.localization.gameobject;

namespace tangent.gamelib.util
{
    public class UIUtil
    {
        public UIUtil()
        {
        }
    }
}
