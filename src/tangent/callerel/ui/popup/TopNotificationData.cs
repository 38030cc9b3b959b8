/*
 * Base for queued notification entries whose SetData returns the view to animate.
 */
using UnityEngine;

namespace tangent.callerel.ui.popup
{
    public class TopNotificationData
    {
        public virtual TopNotification SetData()
        {
            return null;
        }
    }
}
