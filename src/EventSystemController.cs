/*
 * Sets the EventSystem drag threshold from a physical distance in centimetres.
 */
using UnityEngine;

public class EventSystemController : MonoBehaviour
{
    private const float inchToCm = 2.54f;

    [SerializeField] private UnityEngine.EventSystems.EventSystem eventSystem;
    [SerializeField] private float dragThresholdCM = 0.5f;

    void Awake()
    {
        SetDragThreshold();
    }
    
    private void SetDragThreshold()
    {
        if(eventSystem == null)
        {
            eventSystem = GetComponent<UnityEngine.EventSystems.EventSystem>();
        }

        // Centimetres to pixels: 0.5 cm at 326 dpi is 0.5*326/2.54, about 64.2, truncated to 64.
        eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi/inchToCm);
    }
}
