/*
 * Keeps a skybox camera turned with the main camera relative to a base transform, and on start
 * logs warnings when the two cameras' depth or clear settings don't suit layering.
 */
using UnityEngine;

public class SkyboxCamera : MonoBehaviour
{
    public Camera MainCamera;
    public Camera SkyCamera;
    public Transform baseTransform;

    // Use this for initialization
    void Start()
    {
        if (SkyCamera.depth >= MainCamera.depth)
        {
            Debug.Log("Set skybox camera depth lower  than main camera depth in inspector");
        }
        if (MainCamera.clearFlags != CameraClearFlags.Nothing)
        {
            Debug.Log("Main camera needs to be set to dont clearin the inspector");
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The inverse base rotation times the main rotation gives the main camera's rotation
        // relative to baseTransform; with an identity base the sky camera simply copies the main
        // camera.
        SkyCamera.transform.rotation = Quaternion.Inverse(baseTransform.rotation) * MainCamera.transform.rotation;
    }
}
