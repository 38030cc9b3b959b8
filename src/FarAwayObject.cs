/*
 * Keeps a backdrop object fixed relative to the in-game camera while it fades along a curve and
 * sways sideways in a 60-second cycle.
 */
using UnityEngine;

public class FarAwayObject : MonoBehaviour
{
    Renderer m_renderer;
    Vector3 initLocalPosition;
    public AnimationCurve m_alphaCurve;

    private float startTime;

    // Use this for initialization
    void Start()
    {
        initLocalPosition = transform.localPosition;

        m_renderer = gameObject.GetComponent<Renderer>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // startTime is set on START_INGAME, so t runs 0 to 1 every 60 seconds of play; at 30
        // seconds t is 0.5 and the sway angle t*20-10 is 0.
        float t = Mathf.Repeat((Time.time - startTime) / 60f, 1);
        float a = m_alphaCurve.Evaluate(t);
        m_renderer.material.color = new Color(1, 1, 1, a);

        //스웨이 애니
        Quaternion swayRot = Quaternion.AngleAxis(t * 20f - 10f, Vector3.up);

        Quaternion camRot = TomInGameCamera.Instance.GetInGameRotation();
        Vector3 pos = camRot * swayRot * initLocalPosition + TomInGameCamera.Instance.GetInGameCenter();

        transform.position = pos;
        transform.rotation = camRot;
    }

    private void OnStateChanged(InGameManager.STATE state)
    {
        if (state == InGameManager.STATE.START_INGAME)
        {
            startTime = Time.time;
        }
    }
}
