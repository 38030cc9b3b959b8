/*
 * Shows an icon for another game, fills it from a local cache or a download, and marks it as
 * installed when Android can launch that package. SetGameIconInfo must run first because the other
 * steps read m_packageInfo. Icons are cached as PNG files named after the last segment of IMG_URL.
 * A click opens the Play Store page for the package.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class Tangent_MoreGameIcon : UIMoreGameIcon_UGUI
{
    private Color hoverColor;
    public PackageInfo m_packageInfo;

    private const float gotitAlpha = 0.7f;

    private bool isGotIt;

    public string DownloadDirectory
    {
        get
        {
            // Ends in a slash because file paths are built by appending the name and ".png" to
            // this string.
            return Path.Combine(Application.persistentDataPath, "DnImages/");
        }
    }

    void Awake()
    {
        hoverColor = new Color(125f / 255f, 147f / 255f, 185f / 255f);
    }

    public void SetGameIconInfo(PackageInfo packageInfo, Texture2D gotit, Texture2D shadow)
    {
        this.m_packageInfo = packageInfo;
        this.SetImage(ImageType.GotIt, gotit);
        this.SetImage(ImageType.Shadow, shadow);
        // Loading the icon and checking the install state both need m_packageInfo, assigned above.
        this.LoadGameIcon();
        this.SetGotItIcon();
    }

    private bool CheckImage(string name)
    {
        string path = string.Format("{0}{1}.png", this.DownloadDirectory, name);

        if (!File.Exists(path))
            return false;

        byte[] bytes = File.ReadAllBytes(path);

        // LoadImage resizes the 0 by 0 texture to the decoded image.
        Texture2D tex = new Texture2D(0, 0, TextureFormat.ARGB32, false);
        tex.LoadImage(bytes);

        this.SetImage(ImageType.Icon, tex);

        return true;
    }

    private void LoadGameIcon()
    {
        // Downloads only when no cached file exists; a failed download calls the manager's failure
        // handler.
        if (!CheckImage(GetName(this.m_packageInfo.IMG_URL)))
        {
            StartCoroutine(LoadImageFromWWW(this.m_packageInfo.IMG_URL, this.GetName(this.m_packageInfo.IMG_URL), (success) =>
            {
                if (!success)
                {
                    Tangent_MoreGameManager.failProcessHandler();
                }
            }, (texture) =>
            {
                this.SetImage(ImageType.Icon, texture);
            }));
        }
    }

    public IEnumerator LoadImageFromWWW(string url, string name, System.Action<bool> downResult = null, System.Action<Texture2D> imgResult = null)
    {
        // The URL has ".png" appended, while the cache name is the bare last segment with ".png"
        // added when the file is saved.
        WWW www = new WWW(string.Format("{0}.png", url));

        yield return www;

        // Waits further frames until the request is done or reports an error.
        while (!www.isDone && string.IsNullOrEmpty(www.error))
            yield return null;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);

            if (downResult != null)
                downResult(false);

            www.Dispose();
            yield break;
        }

        Texture2D texture = www.texture;

        // A null texture ends the coroutine without calling either callback.
        if (texture != null)
        {
            // Copies the pixels into a new ARGB32 texture and destroys the downloaded one, so the
            // callback gets the copy.
            Texture2D texture2d = new Texture2D(texture.width, texture.height, TextureFormat.ARGB32, false);
            texture2d.SetPixels(0, 0, texture.width, texture.height, texture.GetPixels());
            texture2d.Apply();
            Destroy(texture);

            var bytes = texture2d.EncodeToPNG();
            File.WriteAllBytes(string.Format("{0}{1}.png", this.DownloadDirectory, name), bytes);

            if (downResult != null)
                downResult(true);

            if (imgResult != null)
                imgResult(texture2d);
        }

        www.Dispose();
    }

    private string GetName(string url)
    {
        string[] names = url.Split('/');

        return names[names.Length - 1];
    }

    private void SetGotItIcon()
    {
        AndroidJavaObject packageManager = AndroidUtil.Activity.Call<AndroidJavaObject>("getPackageManager");

        AndroidJavaObject launchIntent = null;

        try
        {
            // An exception is logged and leaves launchIntent null, so the game counts as not
            // installed.
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", this.m_packageInfo.AOS_PACKAGE);
        }
        catch (System.Exception e)
        {
            Debug.Log("exception : " + e.Message);
        }

        // A null intent means no launchable package: full alpha and no GotIt badge; otherwise the
        // icon is dimmed to 0.7 and the badge shown.
        if (launchIntent == null)
        {
            isGotIt = false;

            this.SetAlpha(ImageType.Icon, 1f);
            this.SetActiveImage(ImageType.GotIt, false);
        }
        else
        {
            isGotIt = true;
            this.SetAlpha(ImageType.Icon, gotitAlpha);
            this.SetActiveImage(ImageType.GotIt, true);
        }
    }

    public void OnClick()
    {
        if (this.GetImage(ImageType.GotIt).gameObject.activeSelf)
        {
            this.SetAlpha(ImageType.Icon, gotitAlpha);
        }

        // Opens the Play Store listing for AOS_PACKAGE.
        Application.OpenURL(string.Format("market://details?id={0}", this.m_packageInfo.AOS_PACKAGE));
    }

    [System.Serializable]
    public class PackageInfo
    {
        public string AOS_ALLOW_CONTRY_CODE;
        public string AOS_DENY_CONTRY_CODE; 
        public string IOS_ALLOW_CONTRY_CODE;
        public string IOS_DENY_CONTRY_CODE;

        public string AOS_PACKAGE;
        public string iOS_APPID;

        public string IMG_URL;
    }
}
