/*
 * Init resets the ranking tabs so that the weekly toggle is the one selected in its toggle group.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.callerel.data;

namespace  tangent.callerel.ui.game.result
{
    public class Ranking : MonoBehaviour
    {
        public ToggleGroup i_objToggleGroup;

        public Toggle i_objToggle_Weekly;
        public Toggle i_objToggle_Friend;

        public void Init ()
        {
            i_objToggleGroup.NotifyToggleOn(i_objToggle_Weekly);
            i_objToggle_Weekly.isOn = true;
        }
    }
}
