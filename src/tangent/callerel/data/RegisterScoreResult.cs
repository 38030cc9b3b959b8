/*
 * Plain holder for a device ID, device key and score, all stored as strings.
 */
using UnityEngine;

namespace tangent.callerel.data
{
    public class RegisterScoreResult
    {
        public string DeviceID;
        public string DeviceKey;
        public string Score;
    }
}
