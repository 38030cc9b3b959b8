/*
 * A lazily created singleton. The first read of Instance builds the object and runs Init, which
 * only writes a log line.
 */
using UnityEngine;

public class AdManager
{
	private static AdManager instance;
	public static AdManager Instance
	{
		get
		{
			if(null==instance)
			{
				instance = new AdManager();
				instance.Init();
			}
			return instance;
		}
	}
	string adAppId = "YOUR_ADMOB_APP_ID";
	string adUnitIdForBanner = string.Empty;
	string adUnitIdForInterstitial = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	string adUnitIdForReward = "YOUR_REWARD_AD_UNIT_ID";

	private void Init()
	{
		TLog.Log("AdManager Init");
	}
}
