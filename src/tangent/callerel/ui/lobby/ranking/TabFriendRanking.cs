/*
 * A tab window whose OnOpen override is empty and does not call the base, so opening it runs no
 * setup.
 */
using UnityEngine;

using tangent.gamelib;

using tangent.callerel.item;
using tangent.callerel.data;
using tangent.callerel.ui;
using tangent.callerel.ui.lobby;
using tangent.callerel.resource;

using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.ranking
{
    public class TabFriendRanking : TabWindow
    {
        protected override void OnOpen()
        {
        }
    }

}
