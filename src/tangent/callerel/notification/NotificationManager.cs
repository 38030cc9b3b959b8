/*
 * Empty MonoBehaviour with no fields or methods, so attaching it adds nothing.
 */
using UnityEngine;

namespace tangent.callerel.notification
{
    public class NotificationManager : MonoBehaviour
    {



    }
}
