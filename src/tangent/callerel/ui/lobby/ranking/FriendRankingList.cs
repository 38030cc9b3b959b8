/*
 * Declares no members, so the component adds no behaviour beyond MonoBehaviour itself.
 */
using tangent.gamelib;
using tangent.callerel.item;
using UnityEngine;
using UnityEngine.UI;
using tangent.callerel.data;
using tangent.callerel.resource;

namespace tangent.callerel.ui.lobby.ranking
{
    public class FriendRankingList : MonoBehaviour
    {
    }
}
