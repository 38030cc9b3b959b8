/*
 * Holds per-notification tween settings: hidden and shown Y positions, slide duration and pause
 * length.
 */
using UnityEngine;

namespace tangent.callerel.ui.popup
{
    public class TopNotification : MonoBehaviour
    {
        public float i_fTop_Y;
        public float i_fBottom_Y;
        public float i_fMoveTime;
        public float i_fWaitTime;
    }
}
