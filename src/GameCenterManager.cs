using System;
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;
using tangent.callerel.data;

public class GameCenterManager : MonoBehaviour
{

    public static GameCenterManager Instance;
    private Action<bool> m_callBack;
    private const string m_saveFileName = "puppy_dog_data.bin";
    public bool isSave;

    private void Awake()
    {
        Debug.Log("GameCenterManager_Awake================");
        // Only the first instance registers and persists across scenes. Later copies stay alive
        // but are unused.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
    }

    /// <summary>
    /// 平台账号验证
    /// </summary>
    public void PlatformLogin(Action<bool> callBack)
    {
        Debug.Log("GameCenterManager_PlatformLogin================");

        // The result is saved as LoginType: 0 when signed in, 1 when not. The callback fires only
        // after authentication completes.
        Social.localUser.Authenticate((bool success) =>
        {
            TLog.LogError("Platform Login !!!!!!! : " + success.ToString());
            if (success)
            {
                PlayerPrefs.SetInt("LoginType", 0);//平台账号登录
            }
            else
            {
                PlayerPrefs.SetInt("LoginType", 1);//未登录
            }

            SharedData.Instance.isPlatformLogin = success;
            if (callBack != null)
            {
                callBack.Invoke(success);
            }
        });
    }

    /// <summary>
    /// 退出平台账号
    /// </summary>
    public void PlatformLogout()
    {
        Debug.Log("GameCenterManager_PlatformLogout================");
    }

    /// <summary>
    /// 解锁成就
    /// </summary>
    public void UnlockAchievement(USERTASK_EVENT_TYPE _eventTypeID, int score)
    {
        // Reports are dropped silently when no user is signed in. The score is passed as the
        // progress value.
        if (!Social.localUser.authenticated)
        {
            return;
        }

        switch (_eventTypeID)
        {
            case USERTASK_EVENT_TYPE.COMPLETE_DAILY_MISSION:
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_DAILY_MISSION", score, null);
                    break;
                }
            case USERTASK_EVENT_TYPE.COMPLETE_SUB_MISSION:
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_SUB_MISSION", score, null);
                    break;
                }
            case USERTASK_EVENT_TYPE.USE_ITEM_CONSECUTIVE_MILLISECOND:
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_USE_ITEM", score, null);
                    break;
                }
            case USERTASK_EVENT_TYPE.AWARD_HUNTER:
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_AWARD_HUNTER", score, null);
                    break;
                }
            case USERTASK_EVENT_TYPE.OBTAIN_COSTUME:
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_OBTAIN_COSTUME", score, null);
                    break;
                }
        }
    }

    private void Update()
    {
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.Q))
        {
            Debug.Log("删除");
            PlayerPrefs.DeleteAll();
        }
#endif
    }

    /// <summary>
    /// 显示成就
    /// </summary>
    public void ShowAchievementUI()
    {
        Debug.Log("GameCenterManager_ShowAchievementUI================");

        // When no user is signed in, a login is tried first and the UI opens only if it succeeds.
        if (!Social.localUser.authenticated)
        {
            PlatformLogin((isSuccess) =>
            {
                if (isSuccess)
                {
                    Social.ShowAchievementsUI();
                }
            });
        }
        else
        {
            Social.ShowAchievementsUI();
        }
    }

    /// <summary>
    /// 提交分数
    /// </summary>
    public void ReportScore(int score)
    {
        Debug.Log("GameCenterManager_ReportScore================");
        Social.ReportScore(score, "LEADERBOARD_ID", (success) =>
        {

        });
    }

    /// <summary>
    /// 显示排行榜
    /// </summary>
    public void ShowLeaderboardUI()
    {
        Debug.Log("GameCenterManager_ShowLeaderboardUI================");
        if (!Social.localUser.authenticated)
        {
            PlatformLogin((isSuccess) =>
            {
                if (isSuccess)
                {
                    Social.ShowLeaderboardUI();
                }
            });
        }
        else
        {
            Social.ShowLeaderboardUI();
        }
    }

    #region 外部接口

    /// <summary>
    /// 保存/读取 数据(机种变更查询)
    /// </summary>
    public void SaveAndLoadData(bool _isSave, Action<bool> callBack)
    {
        Debug.Log("GameCenterManager_SaveAndLoadData================");
        // The callback and direction are kept in fields for iOSSaveAndLoad to use. Here the
        // callback is called only when login fails.
        m_callBack = callBack;
        isSave = _isSave;
        if (!Social.localUser.authenticated)
        {
            PlatformLogin((isSuccess) =>
            {
                if (!isSuccess)
                {
                    callBack.Invoke(false);
                    return;
                }
            });
        }
    }

    private void iOSSaveAndLoad()
    {
        Debug.Log("GameCenterManager_iOSSaveAndLoad================");
        string service = string.Empty;
        string account = string.Empty;
        string data = string.Empty;
        TLog.LogError("iOSSaveAndLoad : " + isSave.ToString());
        if (isSave)
        {
            // Reuses the stored service and account if present. Otherwise it uses SK and the
            // device ID.
            KeyChainBinding.GetKeyChainData(out service, out account, out data);
            if (string.IsNullOrEmpty(service) || string.IsNullOrEmpty(account))
            {
                service = SK;
                account = SystemInfo.deviceUniqueIdentifier;
            }
            string value = RC4Crypt.EncryptRC4(JsonWriter.Serialize(SharedData.Instance.localDatas));
            // The stored value is "account|encrypted json". Success is judged by reading the
            // keychain back.
            KeyChainBinding.SetKeyChainData(service,string.Format("{0}|{1}", account, value));
            KeyChainBinding.GetKeyChainData(out service,out account,out data);
            bool result = !string.IsNullOrEmpty(data);
            if (m_callBack != null)
            {
                m_callBack.Invoke(result);
            }
        }
        else
        {
            // When nothing is stored, localDatas is left unchanged and the callback gets false.
            KeyChainBinding.GetKeyChainData(out service,out account,out data);
            bool result = !string.IsNullOrEmpty(data);
            if (result)
            {
                string decryptData = RC4Crypt.DecryptRC4(data);
                SharedData.Instance.localDatas = JsonReader.Deserialize(decryptData, typeof(System.Collections.Generic.Dictionary<string, object>)) as System.Collections.Generic.Dictionary<string, object>;
            }

            if (m_callBack != null)
            {
                m_callBack.Invoke(result);
            }
        }
    }

    #endregion

    #region 加密

    private const string SK = "KEYCHAIN_SERVICE_KEY";

    #endregion
}
