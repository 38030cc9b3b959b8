/*
 * Spins the object about its Y Euler angle at 100 degrees per second of frame time.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    private Vector3 angle;

    void Start()
    {
        // The angle is read once and then only advanced, so each frame overwrites any rotation set
        // from elsewhere.
        this.angle = this.transform.eulerAngles;
    }

    void Update()
    {
        angle.y += Time.deltaTime * 100;
        this.transform.eulerAngles = angle;
    }
}
