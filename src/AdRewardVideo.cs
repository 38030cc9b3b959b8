/*
 * Keeps a callback for a reward video. ShowIfPossible stores the callback and starts a coroutine
 * that ends at once. Close passes isReward to the callback and then clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AdRewardVideo : MonoBehaviour 
{
	public static AdRewardVideo Instance;

	public System.Action<bool> m_CallBack;

	public bool isReward = false;

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	void Close(object sender, EventArgs e)
	{
		TLog.Log("RewardBaseVideoAd.Close");
		m_CallBack(isReward);
		m_CallBack=null;
	}

	void Show()
    {


	}

	IEnumerator ShowWhenReady()
	{
		yield break;
	}

	public void ShowIfPossible(System.Action<bool> callback)
	{
		// isReward is reset for each request, so a close with no reward in between reports false.
		isReward=false;
        m_CallBack = callback;
        StartCoroutine(ShowWhenReady());
	}
}
