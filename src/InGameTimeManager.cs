/*
 * Controls Unity's global Time.timeScale for pausing, resuming and slow motion. Pause and Resume
 * either set the scale at once or record start and end times and values, which Update then lerps
 * over unscaled time, since that time keeps running while the scale is zero. A nonzero endTime
 * marks a transition in progress. StartTimeScale sets a scale and stores a step and a callback,
 * and FinishTimeScale's coroutine later uses them to ramp back to 1.
 */
using UnityEngine;
using tangent.callerel.data;
using System;
using System.Collections;
public class InGameTimeManager : MonoBehaviour
{
    public int id;
    public ProductData product;
    public delegate void OnEvent();

    public static InGameTimeManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Reward()
    {
        ProductItem.instance.Reward();
    }


    float startTime;
    float endTime;
    float startValue;
    float endValue;

    void Update()
    {
        // Zero means idle. The immediate forms of Pause and Resume reset it to zero, which cancels
        // any running transition.
        if (endTime != 0)
        {
            float currentTime = Time.unscaledTime;
            if (endTime > currentTime)
            {
                // Example: from 10 s to 12 s going from 1 to 0, at 11 s progress is 0.5 and the
                // scale is 0.5.
                float progress = (currentTime - startTime) / (endTime - startTime);
                Time.timeScale = Mathf.Lerp(startValue, endValue, Mathf.Clamp01(progress));
            }
            else
            {
                // The callback runs before the final value is written and is static, so it is
                // shared by every instance. It is not cleared after running.
                if (onEndEvent != null)
                {
                    onEndEvent();
                }
                Time.timeScale = endValue;
                endTime = 0;
            }
        }
    }

    static OnEvent onEndEvent;

    static float m_resumeTime;
    public void PauseAndResumeTime(float pausingDuration)
    {
        Pause();
        m_resumeTime = Time.unscaledTime + pausingDuration;
    }

    public void Pause(float durationForTransition = 0f, OnEvent e = null)
    {
        if (durationForTransition == 0)
        {
            Time.timeScale = 0;
            endTime = 0;
            m_resumeTime = 0;
            return;
        }
        startTime = Time.unscaledTime;
        endTime = Time.unscaledTime + durationForTransition;
        // Starting from the current scale means a half-finished Resume reversed by Pause carries
        // on from where it was.
        startValue = Time.timeScale;
        endValue = 0;
        onEndEvent = e;
    }

    public void Resume(float durationForTransition = 0f, OnEvent e = null)
    {
        if (durationForTransition == 0)
        {
            Time.timeScale = 1;
            endTime = 0;
            m_resumeTime = 0;
            return;
        }
        startTime = Time.unscaledTime;
        endTime = Time.unscaledTime + durationForTransition;
        startValue = Time.timeScale;
        endValue = 1;
        onEndEvent = e;
    }

    public bool IsPaused()
    {
        return Time.timeScale == 0.0f;
    }

    public void SetTimeScale(float t)
    {
        Time.timeScale = t;
    }


    float m_StartValue;
    float m_EndValue;
    Action m_CallBack;
    public void StartTimeScale(float startValue, float endValue, Action callback)
    {
        m_StartValue = startValue;
        m_EndValue = endValue;
        m_CallBack = callback;
        Time.timeScale = m_StartValue;
    }

    public void FinishTimeScale()
    {
        StartCoroutine(Finish());
    }

    IEnumerator Finish()
    {
        while (Time.timeScale < 1)
        {
            // m_EndValue is added each frame as a step, not used as a target. From 0.2 with a step
            // of 0.1 it reaches 1 after about eight frames and is then set to exactly 1.
            Time.timeScale += m_EndValue;
            yield return new WaitForEndOfFrame();
        }

        Time.timeScale = 1;

        if (m_CallBack != null)
        {
            m_CallBack();
        }
    }
}
