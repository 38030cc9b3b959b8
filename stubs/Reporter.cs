// Stand-in for the Unity "Reporter" log-viewer asset, written from the calls the game makes (ReporterGUI calls OnGUIDraw; nothing else is used).
using UnityEngine;

public class Reporter : MonoBehaviour
{
    /// <summary>Draws the in-game log viewer in Unity; there is no GUI here, so it does nothing.</summary>
    public void OnGUIDraw()
    {
    }
}
