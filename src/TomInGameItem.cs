/*
 * A pooled pickup that is listed in the static m_items while spawned. It can be pulled toward a
 * magnet target, spins if it is a coin, and shrinks away before despawning. Disappear starts a
 * timer at 1 that drains at 10 per second, so the item scales to zero in about 0.1 s, and
 * IsActiveItem is false during that time. OnDespawned resets the scale, magnet and timer and
 * releases any effect, so a reused instance starts clean.
 */
using System.Collections.Generic;
using UnityEngine;

public class TomInGameItem : TomInGameObject
{
    private float animationOffset;

    private int groupID;

    private Transform effect;

    public static List<TomInGameItem> m_items = new List<TomInGameItem>();

    private Transform m_magnetizedTarget;

    private float m_magnetizedTime;

    private Vector3 m_magnetizedTargetOffset;

    private float disappearTimer;

    private bool isRotating => m_type == TYPE.Coin;

    public bool IsActiveItem => disappearTimer == 0f;

    private bool hasLightEffect
    {
        get
        {
            if (m_type != TYPE.Shoes && m_type != TYPE.Magnet && m_type != TYPE.RandomBox)
            {
                return m_type == TYPE.Jetpack;
            }
            return true;
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
        base.Update();
        if (disappearTimer != 0f)
        {
            disappearTimer -= Time.deltaTime * 10f;
            if (disappearTimer < 0f)
            {
                Despawn();
            }
            else
            {
                base.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, disappearTimer);
            }
        }
        else
        {
            if (m_magnetizedTarget != null)
            {
                Vector3 targetPosition = m_magnetizedTarget.TransformPoint(m_magnetizedTargetOffset);
                // The lerp factor grows from 0 when the item is magnetized to 1 after 0.5 s, so
                // the item reaches the target by then and tracks it afterwards.
                base.transform.position = Vector3.Lerp(base.transform.position, targetPosition, (Time.time - m_magnetizedTime) / 0.5f);
            }
            if (isRotating)
            {
                // Uses the fractional part of the time, so each item makes one eased 360° turn per
                // second, shifted by animationOffset.
                float phase = Time.time;
                phase -= (int)phase;
                Vector3 eulerAngles = new Vector3(0f, Mathf.SmoothStep(0f, 360f, phase) + animationOffset, 0f);
                base.transform.localRotation = Quaternion.Euler(eulerAngles);
            }
        }
    }

    public void Init(float aniOffset)
    {
        animationOffset = aniOffset;
    }

    public void OnSpawned()
    {
        base.OnSpawned();
        m_items.Add(this);
    }

    public void OnDespawned()
    {
        base.transform.localScale = Vector3.one;
        m_items.Remove(this);
        m_magnetizedTarget = null;
        disappearTimer = 0f;
        if ((bool)effect)
        {
            EffectManager.Instance.Despawn(effect.gameObject);
        }
    }

    public void SetMagnetized(Transform target, Vector3 offset)
    {
        // Passing the same target again keeps the original start time, so repeated calls do not
        // restart the pull.
        if (m_magnetizedTarget != target)
        {
            m_magnetizedTime = Time.time;
            m_magnetizedTarget = target;
            m_magnetizedTargetOffset = offset;
        }
    }

    public void Disappear()
    {
        disappearTimer = 1f;
    }
}
