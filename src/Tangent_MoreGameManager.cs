/*
 * Drives a cross-promotion panel in stages. Open starts the Step coroutine, which polls every
 * frame and runs one stage whenever curStep changes. Stage 0 downloads and parses a JSON config
 * and records seven image URLs in bgURL. Stage 1 rolls against RATE and checks the deny list, then
 * loads each image from an on-disk PNG cache or the network into textureBG and hands the images to
 * the UI. Stage 2 fills each icon slot with a random package filtered by app id and country code.
 * Each stage advances curStep itself, and a download error, a failed roll or an Escape key release
 * ends in Close.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using tangent.callerel.ui;
using UnityEngine;
using UnityEngine.UI;

public class Tangent_MoreGameManager : UIMoreGameIcon_UGUI, BackButtonHandler.IBackButtonReceiver
{
    /// <summary>
    /// Member names, through ToString, are the keys of bgURL and textureBG and must match the
    /// string cases in SetImage.
    /// </summary>
    public enum Key
    {
        BG_IMG_URL_ROW,
        BG_IMG_URL_COL,
        GOTIT_IMG_URL,
        ICONBACK_IMG_URL,
        MORE_IMG_URL,
        START_IMG_URL,
        X_IMG_URL
    }

    /// <summary>
    /// JsonUtility fills this in LoadJsonFromWWW, so field names must match the JSON keys exactly
    /// and the fields must stay public.
    /// </summary>
    [Serializable]
    public class JsonDataInfo
    {
        public List<Tangent_MoreGameIcon.PackageInfo> PACKAGE = new List<Tangent_MoreGameIcon.PackageInfo>();

        /// <summary>
        /// Pipe-separated app ids; CheckDenyApp compares each one with AOSID.
        /// </summary>
        public string DENY_APPID;

        /// <summary>
        /// Percent threshold for Step stage 1: a roll from 1 to 99 above RATE closes the panel.
        /// </summary>
        public int RATE;

        public string BG_IMG_URL_ROW;

        public string BG_IMG_URL_COL;

        public string GOTIT_IMG_URL;

        public string ICONBACK_IMG_URL;

        public string MORE_IMG_URL;

        public string START_IMG_URL;

        public string X_IMG_URL;
    }

    public delegate void FailProcessHandler();

    public delegate void LoadStepProcessHandler();

    private const string InfoFileName = "DnImage";

    private const string AOSID = "YOUR_ANDROID_PACKAGE_ID";

    private const string IOSID = "YOUR_IOS_APP_ID";

    private string JSON_DATA_URL = "https://promo-cdn.example/new_morelist/arcade/morelist.json";

    public JsonDataInfo jsonDataInfo;

    public List<Tangent_MoreGameIcon> gameIconInfos = new List<Tangent_MoreGameIcon>();

    /// <summary>
    /// Textures by Key name, filled in stage 1 and emptied by Close.
    /// </summary>
    public Dictionary<string, Texture2D> textureBG = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Key name to image URL without extension; LoadJsonFromWWW fills it and later openings reuse
    /// it.
    /// </summary>
    private Dictionary<string, string> bgURL = new Dictionary<string, string>();

    /// <summary>
    /// Starts at -1 so the first Step pass sees a change and runs stage 0.
    /// </summary>
    private int oldStep = -1;

    private int curStep;

    /// <summary>
    /// Images still pending in LoadWebImage; SetImage runs when it reaches 0.
    /// </summary>
    private int loadCount;

    /// <summary>
    /// Static, so download failures reach the FailProcess of whichever instance ran Awake last.
    /// </summary>
    public static FailProcessHandler failProcessHandler;

    /// <summary>
    /// One-shot callback that Close runs and then clears.
    /// </summary>
    public static LoadStepProcessHandler loadStepProcessHandler;

    /// <summary>
    /// The trailing slash lets paths be built as DownloadDirectory + name + ".png".
    /// </summary>
    public string DownloadDirectory => Path.Combine(Application.persistentDataPath, "DnImages/");

    public GameObject m_moreGameObj;

    public bool isRow;

    /// <summary>
    /// Set in SetImage and passed to every icon in SetGameIconInfo, together with m_shadow.
    /// </summary>
    private Texture2D m_gotit;

    private Texture2D m_shadow;

    private void Awake()
    {
        failProcessHandler = FailProcess;
        // CreateDirectory does nothing if the folder exists; LoadImageFromWWW needs it to exist
        // before writing PNGs.
        Directory.CreateDirectory(DownloadDirectory);
    }

    private IEnumerator Step()
    {
        // Only an Escape key release ends this loop; after stage 2 it keeps idling until then.
        while (!Input.GetKeyUp(KeyCode.Escape))
        {
            // Comparing with oldStep starts each stage once, even though stages finish
            // asynchronously on later frames.
            if (oldStep != curStep)
            {
                oldStep = curStep;
                switch (curStep)
                {
                    case 0:
                        StartCoroutine(LoadJsonFromWWW());
                        break;
                    case 1:
                        // Integer Random.Range excludes its max, so the roll is 1 to 99. With RATE
                        // 30, rolls 31 to 99 fail, which is 69 of 99 outcomes. A RATE of 99 or
                        // more never fails.
                        if (UnityEngine.Random.Range(1, 100) > jsonDataInfo.RATE)
                        {
                            FailProcess();
                        }
                        else if (!CheckDenyApp())
                        {
                            LoadWebImage();
                        }
                        else
                        {
                            // A denied app skips image loading and goes straight to stage 2 with
                            // no textures.
                            curStep++;
                        }
                        break;
                    case 2:
                        SetGameIconInfo();
                        break;
                }
            }
            yield return null;
        }
        FailProcess();
    }

    /// <summary>
    /// Returns false when no cached PNG exists. Otherwise it decodes the file into a new texture,
    /// which LoadImage resizes from the 0x0 placeholder. Dictionary.Add throws if the key is
    /// already present.
    /// </summary>
    private bool CheckImage(string key, string name)
    {
        string path = $"{DownloadDirectory}{name}.png";
        if (!File.Exists(path))
        {
            return false;
        }
        byte[] data = File.ReadAllBytes(path);
        Texture2D texture = new Texture2D(0, 0, TextureFormat.RGB24, mipChain: false);
        texture.LoadImage(data);
        textureBG.Add(key, texture);
        return true;
    }

    private void LoadWebImage()
    {
        // Counts down from the number of URLs: cached images decrement at once, and downloads
        // decrement in their callback.
        loadCount = bgURL.Count;
        foreach (KeyValuePair<string, string> item in bgURL)
        {
            string url = item.Value;
            string imageName = GetName(url);
            if (CheckImage(item.Key, imageName))
            {
                loadCount--;
            }
            else
            {
                // In C# 5 and later the foreach variable is fresh each iteration, so each callback
                // adds its texture under its own key.
                StartCoroutine(LoadImageFromWWW(url, imageName, delegate (bool success)
                {
                    if (success)
                    {
                        // LoadImageFromWWW calls downResult before imgResult, so the counter is
                        // already lowered when imgResult checks it, and the last download to
                        // finish calls SetImage. For example, 7 URLs with 5 cached leave 2
                        // pending, and the second download brings the count to 0.
                        loadCount--;
                    }
                    else
                    {
                        // A single failed image closes the whole panel.
                        failProcessHandler();
                    }
                }, delegate (Texture2D texture)
                {
                    textureBG.Add(item.Key, texture);
                    if (loadCount <= 0)
                    {
                        SetImage();
                    }
                }));
            }
        }
        // If every image was cached, SetImage runs here on the same frame; otherwise it waits for
        // the last download.
        if (loadCount <= 0)
        {
            SetImage();
        }
    }

    private void SetImage()
    {
        // Inside each case, textureBG[Key.X.ToString()] is the same entry as textureBG[key].
        foreach (string key in textureBG.Keys)
        {
            switch (key)
            {
                // Only the background that matches the isRow orientation is applied.
                case "BG_IMG_URL_ROW":
                    if (isRow)
                    {
                        SetImage(ImageType.BG, textureBG[Key.BG_IMG_URL_ROW.ToString()]);
                    }
                    break;
                case "BG_IMG_URL_COL":
                    if (!isRow)
                    {
                        SetImage(ImageType.BG, textureBG[Key.BG_IMG_URL_COL.ToString()]);
                    }
                    break;
                case "GOTIT_IMG_URL":
                    m_gotit = textureBG[Key.GOTIT_IMG_URL.ToString()];
                    break;
                case "ICONBACK_IMG_URL":
                    m_shadow = textureBG[Key.ICONBACK_IMG_URL.ToString()];
                    break;
                case "MORE_IMG_URL":
                    SetImage(ImageType.More, textureBG[Key.MORE_IMG_URL.ToString()]);
                    break;
                case "START_IMG_URL":
                    SetImage(ImageType.Start, textureBG[Key.START_IMG_URL.ToString()]);
                    break;
                case "X_IMG_URL":
                    SetImage(ImageType.Close, textureBG[Key.X_IMG_URL.ToString()]);
                    break;
            }
        }
        // Moves to stage 2, which Step runs on a later frame.
        curStep++;
    }

    private void SetGameIconInfo()
    {
        if (curStep > 2)
        {
            return;
        }
        string allowCodes = string.Empty;
        string denyCodes = string.Empty;
        // Each slot draws a random package. Used or rejected packages are removed from
        // jsonDataInfo.PACKAGE so none appears twice, and i-- retries the same slot after a
        // rejection.
        for (int i = 0; i < gameIconInfos.Count; i++)
        {
            int index = UnityEngine.Random.Range(0, jsonDataInfo.PACKAGE.Count);
            allowCodes = jsonDataInfo.PACKAGE[index].AOS_ALLOW_CONTRY_CODE;
            denyCodes = jsonDataInfo.PACKAGE[index].AOS_DENY_CONTRY_CODE;
            // Never promotes this app's own Android package.
            if (string.Compare(AOSID, jsonDataInfo.PACKAGE[index].AOS_PACKAGE) == 0)
            {
                jsonDataInfo.PACKAGE.RemoveAt(index);
                i--;
                continue;
            }
            // Country filters apply only when the current MCC is known, and an empty allow or deny
            // list filters nothing. For example, allow "450|310" with MCC 440 rejects, and deny
            // "440" with MCC 440 rejects.
            if (!string.IsNullOrEmpty(SharedData.Instance.currentMCC))
            {
                if (!string.IsNullOrEmpty(allowCodes) && !CheckContryCode(allowCodes))
                {
                    jsonDataInfo.PACKAGE.RemoveAt(index);
                    i--;
                    continue;
                }
                if (!string.IsNullOrEmpty(denyCodes) && CheckContryCode(denyCodes))
                {
                    jsonDataInfo.PACKAGE.RemoveAt(index);
                    i--;
                    continue;
                }
            }
            gameIconInfos[i].SetGameIconInfo(jsonDataInfo.PACKAGE[index], m_gotit, m_shadow);
            jsonDataInfo.PACKAGE.RemoveAt(index);
        }
    }

    private IEnumerator LoadJsonFromWWW()
    {
        WWW www = new WWW(JSON_DATA_URL);
        // Yielding the WWW already waits for completion; the loop below waits again in the same
        // way.
        yield return www;
        while (!www.isDone && string.IsNullOrEmpty(www.error))
        {
            yield return null;
        }
        // On a network error the panel closes and curStep does not advance.
        if (!string.IsNullOrEmpty(www.error))
        {
            FailProcess();
            www.Dispose();
            yield break;
        }
        // Parses only text that starts with '{'; otherwise jsonDataInfo keeps its earlier value.
        if (www.text.Length > 0 && www.text[0] == '{')
        {
            jsonDataInfo = JsonUtility.FromJson<JsonDataInfo>(www.text);
        }
        // Fills URLs only while the set is incomplete; clearing first keeps Add from hitting
        // duplicate keys.
        if (bgURL.Count < 7)
        {
            bgURL.Clear();
            bgURL.Add(Key.BG_IMG_URL_ROW.ToString(), jsonDataInfo.BG_IMG_URL_ROW);
            bgURL.Add(Key.BG_IMG_URL_COL.ToString(), jsonDataInfo.BG_IMG_URL_COL);
            bgURL.Add(Key.GOTIT_IMG_URL.ToString(), jsonDataInfo.GOTIT_IMG_URL);
            bgURL.Add(Key.ICONBACK_IMG_URL.ToString(), jsonDataInfo.ICONBACK_IMG_URL);
            bgURL.Add(Key.MORE_IMG_URL.ToString(), jsonDataInfo.MORE_IMG_URL);
            bgURL.Add(Key.START_IMG_URL.ToString(), jsonDataInfo.START_IMG_URL);
            bgURL.Add(Key.X_IMG_URL.ToString(), jsonDataInfo.X_IMG_URL);
        }
        curStep++;
        www.Dispose();
    }

    public IEnumerator LoadImageFromWWW(string url, string name, Action<bool> downResult = null, Action<Texture2D> imgResult = null)
    {
        // Config URLs carry no extension, so ".png" is appended here, and the cache file uses the
        // same name plus ".png".
        WWW www = new WWW($"{url}.png");
        yield return www;
        while (!www.isDone && string.IsNullOrEmpty(www.error))
        {
            yield return null;
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            if (downResult != null)
            {
                downResult(obj: false);
            }
            www.Dispose();
            yield break;
        }
        Texture2D texture = www.texture;
        if (texture != null)
        {
            // Copies the pixels into a new RGB24 texture, which drops alpha, and destroys the
            // downloaded one. It then saves the copy as a PNG so CheckImage finds it on a later
            // opening.
            Texture2D texture2D = new Texture2D(texture.width, texture.height, TextureFormat.RGB24, mipChain: false);
            texture2D.SetPixels(0, 0, texture.width, texture.height, texture.GetPixels());
            texture2D.Apply();
            Destroy(texture);
            byte[] buffer = texture2D.EncodeToPNG();
            File.WriteAllBytes($"{DownloadDirectory}{name}.png", buffer);
            // Success is reported before the texture is handed over; LoadWebImage's count check
            // depends on this order.
            if (downResult != null)
            {
                downResult(obj: true);
            }
            if (imgResult != null)
            {
                imgResult(texture2D);
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// Returns the text after the last '/': ".../more/bg_row" gives "bg_row", and a URL with no '/'
    /// comes back whole.
    /// </summary>
    private string GetName(string url)
    {
        string[] segments = url.Split('/');
        return segments[segments.Length - 1];
    }

    private bool CheckDenyApp()
    {
        // For example, DENY_APPID "a.b|c.d" returns true when AOSID equals either entry.
        string[] deniedIds = jsonDataInfo.DENY_APPID.Split('|');
        for (int i = 0; i < deniedIds.Length; i++)
        {
            if (string.Compare(AOSID, deniedIds[i]) == 0)
            {
                return true;
            }
        }
        return false;
    }

    private bool CheckContryCode(string cc)
    {
        // Splits the pipe-separated list and returns true when the current MCC equals any one
        // entry.
        string[] codes = cc.Split('|');
        for (int i = 0; i < codes.Length; i++)
        {
            if (string.Compare(SharedData.Instance.currentMCC, codes[i]) == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Awake also registers this method as failProcessHandler for image download failures.
    /// </summary>
    private void FailProcess()
    {
        Close();
    }

    public void OnClick_BackButton()
    {
        Debug.LogError("OnClick_BackButton");
        Close();
    }

    public void OnClick_MoreGameClose()
    {
        Close();
    }

    public void Open()
    {
        Debug.Log("Tangent_MoreGameManager_Open==============");
        // The back-button receiver is pushed only in scene "Main", and Close pops it under the
        // same test.
        if (Util.CheckCurrentScene("Main"))
        {
            BackButtonHandler.Instance.Push(this);
        }
        base.gameObject.SetActive(value: true);
        // Resetting the steps restarts Step at stage 0 on every opening, while bgURL keeps its
        // earlier URLs.
        oldStep = -1;
        curStep = 0;
        StartCoroutine(Step());
    }

    private void Close()
    {
        if (Util.CheckCurrentScene("Main"))
        {
            BackButtonHandler.Instance.Pop(this);
        }
        // Runs once and is cleared, so a later Close does not call it again.
        if (loadStepProcessHandler != null)
        {
            loadStepProcessHandler();
            loadStepProcessHandler = null;
        }
        // Clearing lets the next opening Add the same keys again.
        textureBG.Clear();
        // Deactivating the object also stops its running coroutines, including Step and any
        // pending downloads.
        base.gameObject.SetActive(value: false);
    }
}
