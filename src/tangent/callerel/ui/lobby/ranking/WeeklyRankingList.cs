/*
 * An empty MonoBehaviour: attaching it adds no behaviour of its own.
 */
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.item;
using UnityEngine;
using UnityEngine.UI;
using tangent.callerel.data;

namespace tangent.callerel.ui.lobby.ranking
{
    public class WeeklyRankingList : MonoBehaviour
    {
    }
}
