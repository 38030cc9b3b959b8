/*
 * Keeps a callback for an interstitial ad. ShowIfPossible stores the callback and starts a
 * coroutine that ends at once. Close runs the callback and clears it. The first instance to wake
 * becomes the shared Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class AdInterstitial : MonoBehaviour 
{
	public static AdInterstitial Instance;
	

	public System.Action m_CallBack;

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	void Close(object sender, EventArgs e)
	{
		TLog.Log("InterstitialAd.Close");

		if(null != m_CallBack)
		{
			m_CallBack();
		}
		// The callback is cleared after it runs, so a later close cannot call it a second time.
		m_CallBack = null;
	}

    public void Show()
    {
        if(Instance == null)
        {
            return;
        }
    }

	IEnumerator ShowWhenReady()
    {
        yield break;
    }

    public void ShowIfPossible(System.Action callBack)
    {
        m_CallBack = callBack;
        StartCoroutine(ShowWhenReady());

    }
}
