using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Small helpers shared by the game: scene and chance checks, Bezier curves and a child search.
/// </summary>
public static class Util
{
    public static bool CheckCurrentScene(string strSceneName)
    {
        return SceneManager.GetActiveScene().name == strSceneName;
    }

    /// <summary>
    /// True with the given chance in percent, e.g. 30 is true on about 30 of 100 calls; 0 never
    /// and 100 always.
    /// </summary>
    public static bool CheckProbability(float fPercent)
    {
        return Random.Range(0f, 100f) < fPercent;
    }

    /// <summary>
    /// Cubic curve from the first point to the fourth, pulled by the second and third; t is
    /// clamped to 0..1, so the curve stays at the last point once t passes 1.
    /// </summary>
    public static Vector3 CalculateBezierCurve(float t, Transform[] arrPoints)
    {
        t = Mathf.Clamp01(t);
        float u = 1f - t;

        return (u * u * u) * arrPoints[0].position
            + (3f * u * u * t) * arrPoints[1].position
            + (3f * u * t * t) * arrPoints[2].position
            + (t * t * t) * arrPoints[3].position;
    }

    /// <summary>
    /// Quadratic curve from a to c, pulled by b; t is clamped to 0..1 as above.
    /// </summary>
    public static Vector3 CalculateQuadraticBezierCurve(float t, Vector3 a, Vector3 b, Vector3 c)
    {
        t = Mathf.Clamp01(t);
        float u = 1f - t;

        return (u * u) * a + (2f * u * t) * b + (t * t) * c;
    }

    /// <summary>
    /// Depth-first search of every descendant, active or not; null when no child has that name.
    /// </summary>
    public static Transform FindChildIncludingDeactivated(Transform tfmParent, string strName)
    {
        for (int i = 0; i < tfmParent.childCount; i++)
        {
            Transform tfmChild = tfmParent.GetChild(i);
            if (tfmChild.gameObject.name == strName)
            {
                return tfmChild;
            }

            Transform tfmFound = FindChildIncludingDeactivated(tfmChild, strName);
            if (tfmFound != null)
            {
                return tfmFound;
            }
        }

        return null;
    }

    /// <summary>
    /// Moves a value to a target over a given time; Update advances it by the frame time and
    /// returns the current value.
    /// </summary>
    public class Transistor
    {
        public enum Mode
        {
            Linear,
            // Starts slowly and speeds up: the progress is the elapsed fraction squared.
            X2,
        }

        float m_fValue = 0f;
        float m_fStart = 0f;
        float m_fTarget = 0f;
        float m_fDuration = 0f;
        float m_fElapsed = 0f;
        Mode m_eMode = Mode.Linear;
        bool m_bTransitioning = false;

        /// <summary>
        /// Starts from the current value, so a move made during another replaces it smoothly.
        /// </summary>
        public void Move(float fTarget, float fSeconds, Mode eMode = Mode.Linear)
        {
            m_fStart = m_fValue;
            m_fTarget = fTarget;
            m_fDuration = fSeconds;
            m_fElapsed = 0f;
            m_eMode = eMode;
            m_bTransitioning = true;
        }

        public bool IsTransitioning()
        {
            return m_bTransitioning;
        }

        public float Update()
        {
            if (m_bTransitioning)
            {
                m_fElapsed += Time.deltaTime;

                float fRate = (m_fDuration > 0f) ? Mathf.Clamp01(m_fElapsed / m_fDuration) : 1f;
                if (m_eMode == Mode.X2)
                {
                    fRate = fRate * fRate;
                }

                m_fValue = m_fStart + (m_fTarget - m_fStart) * fRate;

                if (m_fElapsed >= m_fDuration)
                {
                    m_bTransitioning = false;
                }
            }

            return m_fValue;
        }
    }
}
