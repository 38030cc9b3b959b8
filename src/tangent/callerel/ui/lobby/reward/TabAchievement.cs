/*
 * A TabWindow subclass that declares no members and inherits all of its behaviour.
 */
using UnityEngine;

using tangent.gamelib;
using tangent.callerel.data;
using tangent.callerel.item;
using tangent.gamelib.localization;
using tangent.callerel.ui.lobby;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.reward
{
    public class TabAchievement : TabWindow
    {
    }
}
