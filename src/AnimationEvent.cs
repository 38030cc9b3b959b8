/*
 * Runs registered callbacks one at a time, one per CallFunction call, in the order they were
 * added. The position goes back to the first callback each time the object is enabled. An empty
 * list, a null entry or running past the end logs an error and leaves the index where it was.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationEvent : MonoBehaviour 
{
    public delegate void CALL_DELFUNC();
    List<CALL_DELFUNC> lst_OnCallMethod = new List<CALL_DELFUNC>();
    int m_iCallindex = 0;


    private void OnEnable()
    {
        m_iCallindex = 0;
    }

    public void CallFunction()
    {
        if(lst_OnCallMethod.Count == 0)
        {
            Debug.LogError("Not delegateMethod");
            return;
        }

        if(lst_OnCallMethod.Count <= m_iCallindex)
        {
            Debug.LogError("Method listIndex Out!");
            return;
        }

        if(lst_OnCallMethod[m_iCallindex] == null)
        {
            Debug.LogError("Not delegateMethod Index : " + m_iCallindex);
            return;
        }

        lst_OnCallMethod[m_iCallindex]();
        // The index moves only after a successful call. With two methods, a third call logs
        // "Method listIndex Out!" until OnEnable resets the index.
        ++m_iCallindex;
    }

    public void AddEventMethod(CALL_DELFUNC del)
    {
        lst_OnCallMethod.Add(del);
    }
}
