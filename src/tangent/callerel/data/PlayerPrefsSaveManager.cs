/*
 * Forces every dirty registered preference to disk when the app pauses or resumes, since bPause is
 * not checked, and when it quits, as long as this component sits on an active GameObject.
 */
using UnityEngine;

namespace tangent.callerel.data
{
    public class PlayerPrefsSaveManager : MonoBehaviour
    {
        private void OnApplicationPause(bool bPause)
        {
            PlayerPrefsManager.Instance.SaveAllForce();
        }

        private void OnApplicationQuit()
        {
            PlayerPrefsManager.Instance.SaveAllForce();
        }
    }
}
