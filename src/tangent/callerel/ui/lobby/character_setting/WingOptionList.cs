/*
 * Declares an empty MonoBehaviour component with no fields or methods.
 */
using UnityEngine;

using tangent;
using tangent.callerel.data;

namespace tangent.callerel.ui.lobby.character_setting
{
    public class WingOptionList : MonoBehaviour
    {
    }   // class
}   // namespace
