/*
 * A TabManager subclass whose only member is an empty Awake, so all working behaviour comes from
 * TabManager.
 */
using UnityEngine;

using tangent.gamelib;

using tangent.callerel.item;
using tangent.callerel.data;
using tangent.callerel.ui;
using tangent.callerel.ui.lobby;
using tangent.callerel.resource;

using UnityEngine.UI;
using tangent.gamelib.localization;
using tangent.callerel.ui.popup;

namespace tangent.callerel.ui.lobby.reward
{
    public class Reward : TabManager
    {
        void Awake()
        {
        }
    }

}
