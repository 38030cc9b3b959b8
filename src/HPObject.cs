/*
 * Tracks integer hit points against a maximum set by Init.
 */
using UnityEngine;

public class HPObject : MonoBehaviour
{
    int m_maxHP;
    int m_curHP;

    public void Init(int maxHP)
    {
        m_maxHP = maxHP;
        m_curHP = maxHP;
    }

    public void SetCurrentHP(int currentHP)
    {
        m_curHP = currentHP;
    }

    public void Damaged(int amount)
    {
        // Damage clamps at 0, so 5 HP taking 8 leaves 0; SetCurrentHP stores its value as given.
        m_curHP = Mathf.Max(0, m_curHP - amount);
    }

    public bool IsDead
    {
        get
        {
            return m_curHP <= 0;
        }
    }

    public float normalizedHP
    {
        get
        {
            return (float)m_curHP / (float)m_maxHP;
        }
    }
}
