/*
 * Holds app-wide state in one instance kept across scene loads. Some values live only in memory:
 * login and restart flags, language and MCC values with flags set when they arrive, a random
 * payload, build info and a dictionary for cloud save data. Others are stored in PlayerPrefs,
 * including booleans as 0 or 1 and the in-app purchase record as "id;state".
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.Text;
using System.Security.Cryptography;

public class SharedData : MonoBehaviour
{
    /// <summary>
    /// Stored as the second field of inAppPurchaseState; None is -1, matching the default record.
    /// </summary>
    public enum InAppPurchaseState { None = -1, PurchaseSuccess, SaveSuccess };

    public static SharedData Instance;

    public bool isPlatformLogin { get; set; }
    public bool isRestart { get; set; }
    /// <summary>
    /// 설치 시점  언어 체크
    /// </summary>
    public string nativeLanguage { get; set; }
    public bool isNativeLanguge { get; set; }

    /// <summary>
    /// 현재 실행된 시점의 MCC
    /// </summary>
    public string currentMCC { get; set; }
    public bool isCurrentMCC { get; set; }
    /// <summary>
    /// 특정 국가 여부 확인
    /// </summary>
    public bool isGDPRCountry { get; set; }

    public bool isOnline
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public bool isInApp { get; set; }
    public string inAppPurchaseState
    {
        // The default "0;-1" parses to id 0 and state None through the two Get methods below.
        get { return PlayerPrefs.GetString("InApp_Purchase_State", string.Format("{0};{1}", 0, (int)InAppPurchaseState.None)); }
        set { PlayerPrefs.SetString("InApp_Purchase_State", value); }
    }
    public string versionInfo { get; set; }
    public string payLoad { get; set; }

    public int gamePlayCount
    {
        get { return PlayerPrefs.GetInt("Review_GamePlayCount", 0); }
        set { PlayerPrefs.SetInt("Review_GamePlayCount", value); }
    }

    public bool isAdInterstitialFirstOpen
    {
        // PlayerPrefs holds the flag as 0 or 1, so a missing key reads as false.
        get { return Convert.ToBoolean(PlayerPrefs.GetInt("Interstitial_FirstOpen", 0)); }
        set { PlayerPrefs.SetInt("Interstitial_FirstOpen", Convert.ToInt32(value)); }
    }

    public bool isReviewOpen
    {
        get { return Convert.ToBoolean(PlayerPrefs.GetInt("Review_Open", 0)); }
        set { PlayerPrefs.SetInt("Review_Open", Convert.ToInt32(value)); }
    }

    #region CloudSaveLoad
    public Dictionary<string, object> localDatas { get; set; }
    public bool isCloudLoad { get; set; }
    #endregion

    #region GDPR
    /// <summary>
    /// Member Value
    /// </summary>
    public bool isGDPRAgreed
    {
        get { return Convert.ToBoolean(PlayerPrefs.GetInt("GDPRAgreed", 0)); }
        set { PlayerPrefs.SetInt("GDPRAgreed", Convert.ToInt32(value)); }
    }
    #endregion

    #region Terms Of Use
    /// <summary>
    /// Member Value
    /// </summary>
    public bool isTermsOfUseAgreed
    {
        get { return Convert.ToBoolean(PlayerPrefs.GetInt("TermsOfUseAgreed", 0)); }
        set { PlayerPrefs.SetInt("TermsOfUseAgreed", Convert.ToInt32(value)); }
    }
    #endregion

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        // Runs even when this object did not become Instance, giving it its own payload and
        // dictionary.
        SetSharedData();
    }

    private void SetSharedData()
    {
        payLoad = CreatePayLoad();
        // If buildinfo is missing or not a TextAsset, the cast gives null and reading text throws.
        versionInfo = (Resources.Load("buildinfo") as TextAsset).text;

        // Until this runs, localDatas is null and the local-data methods below throw.
        localDatas = new Dictionary<string, object>();
    }

    public void SetLocalData(string key, object value)
    {
        // Adds a new key or replaces the value of an existing one.
        if (localDatas.ContainsKey(key))
            localDatas[key] = value;
        else
            localDatas.Add(key, value);
    }

    public object GetLocalDataKey(string key)
    {
        // A missing key and a key stored with a null value both return null.
        return (localDatas.ContainsKey(key)) ? localDatas[key] : null;
    }

    public void RemoveLocalDataKey(string key)
    {
        if (localDatas.ContainsKey(key))
            localDatas.Remove(key);
    }

    public void ClearLocalData()
    {
        isCloudLoad = false;
        localDatas.Clear();
    }

    private string CreatePayLoad()
    {
        StringBuilder sb = new StringBuilder();
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            byte[] buffer = new byte[4];
            for (int i = 0; i < 10; i++)
            {
                rng.GetBytes(buffer);
                // Each character is 33 plus the random number mod 92, so it falls in 33 to 124;
                // for example 100 mod 92 is 8, giving 41, a closing parenthesis.
                int num = 33 + (int)(BitConverter.ToUInt32(buffer, 0) % 92);
                sb.Append(Convert.ToChar(num));
            }
        }

        return sb.ToString();
    }

    public void iOSMCCReceiver(string mcc)
    {
        Debug.Log("iosMCCReceiver: " + mcc);
        currentMCC = mcc;
        // isCurrentMCC tells readers that currentMCC has been received.
        isCurrentMCC = true;
    }

    public void iOSLanguage(string lang)
    {
        Debug.Log("iosLanguage : " + lang);
        nativeLanguage = lang;
        isNativeLanguge = true;
    }

    /// <summary>
    /// In App 구매 상태 조회
    /// </summary>
    public InAppPurchaseState GetInAppPurchaseState()
    {
        string[] datas = inAppPurchaseState.Split(';');
        // Enum.Parse reads the number's text, so "-1" gives None; a record with no semicolon has
        // no datas[1] and throws.
        InAppPurchaseState state = (InAppPurchaseState)Enum.Parse(typeof(InAppPurchaseState), datas[1]);
        return state;
    }

    public int GetInAppPurchaseId()
    {
        string[] datas = inAppPurchaseState.Split(';');
        int id = Convert.ToInt32(datas[0]);
        return id;
    }
}
