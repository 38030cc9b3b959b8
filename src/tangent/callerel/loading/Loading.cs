/*
 * Drives the startup sequence from the splash screens into the "Main" scene. StartLoading shows
 * the loading UI and hands control to Step, which runs the consent and login checks in turn. Each
 * check calls Step again, sometimes from a popup or login callback, until StartLoad begins a chain
 * of completion callbacks: data load, resource preload, billing init, then the async scene load.
 * stepOfLoading advances along that chain, and Update reads it every frame to fill the slider.
 * m_bShowLoadingAnimation keeps the blinking loading image running until the scene has finished
 * loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using tangent.callerel.data;
using tangent.callerel.ui.popup;
using System;
using tangent.callerel.resource;
using tangent.gamelib.localization;
using tangent.callerel.item;

namespace tangent.callerel.loading
{
    public class Loading : MonoBehaviour
    {
        public enum LoginType
        {
            None = -1,
            Platform = 0,
            Device = 1
        }



        /// <summary>
        /// Each value doubles as the slider percentage shown once that stage is reached, so the bar
        /// reads 0, 10, 30, then 50 and upward while the Main scene loads; changing a value changes
        /// the bar.
        /// </summary>
        private enum StepOfLoading
        {
            Start = 0,
            FinishLoadData = 10,
            FinishResourcePreload = 30,
            FinishInitBilling = 50
        }




        public GameObject i_objGlobal;
        public GameObject i_objLoadingUI;

        public LoadData i_objLoadData;
        public GameObject i_objLoadingText;

        public GameObject i_objHiddenObjectContainer;
        
        public GameObject objImage_LOADING;    //Loading.....이미지

        public Slider sliderLoading;

        public TermsOfUser m_TermsOfUser;
        public GDPR m_GDPR;
        public GameObject i_objGDPRClose;

        public Tangent_MoreGameManager m_moreGame;

        public ExitPopup m_exitPopup;

        public bool i_bLoadingFacebook = true;


        /// <summary>
        /// IsCurrentMccEU runs Contains over this whole pipe-joined text rather than splitting it,
        /// so a lowercased code such as "de" matches wherever those characters appear in the
        /// string.
        /// </summary>
        private string EUCountry = "gr|nl|dk|de|lv|ro|lu|lt|mt|be|bg|se|es|sk|is|no|si|ie|ee|gb|at|it|cz|hr|cy|pt|pl|fr|fi|hu|li";

        public Text i_txtVersion;

        /// <summary>
        /// Set true by StartLoading and set false only once the Main scene has finished loading;
        /// PlayLoadingAnimation keeps looping while it stays true.
        /// </summary>
        private bool m_bShowLoadingAnimation;

        private StepOfLoading stepOfLoading;

        /// <summary>
        /// Filled from the saved "LoginType" preference in CheckLogin; a missing key reads as -1,
        /// which is None.
        /// </summary>
        private LoginType loginType = LoginType.None;
        /// <summary>
        /// Scene load progress from 0 to 1, written by LoadMainScene and used by Update only at the
        /// FinishInitBilling stage.
        /// </summary>
        private float fillAmountOfFillImage;

        void Awake()
        {
            Debug.Log("Loading_Awake=============");
        }

        // Use this for initialization
        void Start()
        {
            Debug.Log("Loading_Start=============");

            Debug.Log(i_txtVersion.text + "**************()()()===");
            // Scans every active GameObject for ones named "Canvas" and hides their
            // "Text_Copyright" labels; passing true to GetComponentsInChildren includes inactive
            // children.
            GameObject[] allObjects = ((GameObject[])FindObjectsOfType(typeof(GameObject)));

            foreach (GameObject gameObj in allObjects)
            {
                if ("Canvas" == gameObj.name)
                {
                    Text[] txts = gameObj.GetComponentsInChildren<Text>(true);
                    foreach (Text txt in txts)
                    {

                        if ("Text_Copyright" == txt.name)
                            txt.gameObject.SetActive(false);

                        if ("Text_Copyright" == txt.name)
                            txt.gameObject.SetActive(false);
                    }
                }
            }


            i_txtVersion.gameObject.SetActive(false);

            // Keeps i_objGlobal alive when LoadMainScene replaces this scene with "Main".
            DontDestroyOnLoad(i_objGlobal);

            // Stays hidden until StartLoading turns it on, which Logo calls after its splash
            // screens.
            i_objLoadingUI.SetActive(false);
        }
        // Update is called once per frame
        void Update()
        {
            // Runs every frame from the start; while stepOfLoading is still Start and a slider is
            // assigned, the bar is set to 0.
            if (sliderLoading != null || stepOfLoading != StepOfLoading.Start)
            {
                if (stepOfLoading == StepOfLoading.FinishInitBilling)
                {
                    // Maps the scene phase onto 50..100. With 0.4 progress, 50 + (int)(0.4 * 50)
                    // = 70.
                    int percent = (int)stepOfLoading + (int)(fillAmountOfFillImage * (100 - (int)stepOfLoading));
                    setfillAmountOfFillImage(percent);
                }
                else
                    setfillAmountOfFillImage((int)stepOfLoading);
            }

        }

        public void StartLoading()
        {
            Debug.Log("Loading_StartLoading=============");
            i_txtVersion.text = SharedData.Instance.versionInfo;
            i_objLoadingUI.SetActive(true);
            i_objLoadingText.SetActive(true);

            m_bShowLoadingAnimation = true;
            string strDeviceLanguage = Application.systemLanguage.ToString();
            // The language comes from the saved SELECT_LANGUAGE preference. Without one, the
            // device language name is used when SUPPORTED_LANGUAGE_TYPE has a member of that exact
            // name (for example, SystemLanguage.Korean gives "Korean"). Otherwise the
            // DEFAULT_LANGUAGE constant is used.
            DisplayStringManager.Instance.Setup(PlayerPrefs.GetString(constant.PlayerPrefsKey.SELECT_LANGUAGE, Enum.IsDefined(typeof(SUPPORTED_LANGUAGE_TYPE), strDeviceLanguage) ? strDeviceLanguage : constant.PlayerPrefsValue.DEFAULT_LANGUAGE), true);
            SetTipRandomText();
            StartCoroutine(PlayLoadingAnimation());

            // Must be set before Step(First), because CheckGDPR reads isGDPRCountry to decide
            // whether to show the consent popup.
            SharedData.Instance.isGDPRCountry = IsCurrentMccEU();

            Step(TotalStep.First);
        }

        /// <summary>
        /// The checks run in this order: First, GDPR, TermsOfUse, then either MoreGame or straight
        /// to Login, then StartLoad. Declaration order does not drive this; each handler picks the
        /// next step itself.
        /// </summary>
        private enum TotalStep
        {
            First,
            MoreGame,
            GDPR,
            TermsOfUse,
            Login,
            StartLoad,
            End
        }


        /// <summary>
        /// Dispatches to one check. The checks call Step again, so when no popup interrupts, the
        /// whole chain nests on one call stack down to StartLoadData.
        /// </summary>
        private void Step(TotalStep totalStep)
        {
            Debug.Log("Loading_Step=============");
            switch (totalStep)
            {
                case TotalStep.First:
                    CheckFirst();
                    break;
                case TotalStep.MoreGame:
                    CheckMoreGame();
                    break;
                case TotalStep.GDPR:
                    CheckGDPR();
                    break;
                case TotalStep.TermsOfUse:
                    CheckTermsOfUse();
                    break;
                case TotalStep.Login:
                    CheckLogin();
                    break;
                case TotalStep.StartLoad:                    
                    // Inhibit_UpdatePlayerPrefs here and Allow_UpdatePlayerPrefs(true) in
                    // OnFinish_ResourcePreload bracket both the data load and the resource
                    // preload.
                    PlayerPrefsManager.Instance.Inhibit_UpdatePlayerPrefs();
                    StartLoadData();

                    break;
                default:
                    break;
            }
        }

        #region First
        private void CheckFirst()
        {
            Debug.Log("Loading_CheckFirst=============");

            // Runs first and then jumps straight to GDPR; MoreGame is not reached from here.
            PlayerPrefsManager.Instance.CheckFirst();


            Step(TotalStep.GDPR);
        }

        #endregion First



        #region MoreGame


        /// <summary>
        /// Reached only after the terms check; it moves straight on to login without showing any
        /// more-games screen.
        /// </summary>
        private void CheckMoreGame()
        {
            Debug.Log("Loading_CheckMoreGame=============");

            //패키지 버젼은 건너됸다.

            Step(TotalStep.Login);
        }

        public void OnClick_MoreGameOpen()
        {
            Debug.Log("Loading_OnClick_MoreGameOpen=============");

            // The handler is assigned and then invoked at once, so the null check always passes
            // and this runs MoreGameCloseProcess, which moves on to login; the static field is
            // then set back to null.
            Tangent_MoreGameManager.loadStepProcessHandler = new Tangent_MoreGameManager.LoadStepProcessHandler(MoreGameCloseProcess);

            if (Tangent_MoreGameManager.loadStepProcessHandler != null)
            {
                Tangent_MoreGameManager.loadStepProcessHandler();
                Tangent_MoreGameManager.loadStepProcessHandler = null;
            }
        }

        public void MoreGameCloseProcess()
        {
            Debug.Log("Loading_MoreGameCloseProcess=============");

            Step(TotalStep.Login);
        }

        public void OnClick_VelrovoCallshop()
        {
            Debug.Log("Loading_OnClick_VelrovoCallshop=============");

            try
            {
                // Builds a VIEW intent for the store developer page. If the Play Store package is
                // installed, its launch intent is reused with VIEW, BROWSABLE and the same URI, so
                // the page opens in the store app.
                AndroidJavaObject jo = new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", "http://play.google.com/store/apps/dev?id=0000000000000000000");
                AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", "android.intent.action.VIEW", jo);

                AndroidJavaObject packageManager = AndroidUtil.Activity.Call<AndroidJavaObject>("getPackageManager");
                // getApplicationInfo throws when the package is not installed, which lands in the
                // catch below.
                AndroidJavaObject installedAppPackage = packageManager.Call<AndroidJavaObject>("getApplicationInfo", "com.android.vending", 0);

                string packageName = installedAppPackage.Get<string>("packageName");

                if (packageName.Equals("com.android.vending"))
                {
                    intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", "com.android.vending");
                    intent.Call<AndroidJavaObject>("setAction", "android.intent.action.VIEW");
                    intent.Call<AndroidJavaObject>("addCategory", "android.intent.category.BROWSABLE");
                    intent.Call<AndroidJavaObject>("setData", jo);
                }
                AndroidUtil.Activity.Call("startActivity", intent);
            }
            catch (Exception ex)
            {
                // Any failure in the Java calls falls back to opening the same URL through
                // Application.OpenURL.
                Debug.Log(ex.ToString());
                Application.OpenURL("http://play.google.com/store/apps/dev?id=0000000000000000000");
            }
        }
        #endregion MoreGame

        #region GDPR
        private void CheckGDPR()
        {
            Debug.Log("Loading_CheckGDPR======00000000=======");
            // The popup is shown only when the device is online, in a GDPR country and not yet
            // agreed; every other case goes straight to the terms check.
            if (SharedData.Instance.isOnline == false || SharedData.Instance.isGDPRCountry == false)
            {
                Step(TotalStep.TermsOfUse);
                return;
            }
            Debug.Log("Loading_CheckGDPR====00000000111111=========");
            if (SharedData.Instance.isGDPRAgreed == true)
            {
                Step(TotalStep.TermsOfUse);
                return;
            }
            Debug.Log("Loading_CheckGDPR======000000222222=======");
            // On OK the callback continues to the terms check; any other result marks GDPR as not
            // agreed and quits the application.
            m_GDPR.Open(GDPR.OpenType.Tile, result =>
            {
                if (result == ConfirmPopup.RESULT.OK)
                {
                    Step(TotalStep.TermsOfUse);
                }
                else
                {
                    SharedData.Instance.isGDPRAgreed = false;        // GDPR 동의하지 않음  
                    Application.Quit();
                }
            });
            Debug.Log("Loading_CheckGDPR======0000000000000033333333=======");
        }

        private bool IsCurrentMccEU()
        {
            Debug.Log("Loading_IsCurrentMccEU=============");
            // A null or empty MCC counts as outside the list. The value is lowercased before the
            // search, so "DE" and "de" both match.
            if (!string.IsNullOrEmpty(SharedData.Instance.currentMCC)
                && EUCountry.Contains(SharedData.Instance.currentMCC.ToLower()))
            {
                return true;
            }
            return false;
        }

        public void OnClick_ShowGDPRDetails()
        {
            Debug.Log("Loading_OnClick_ShowGDPRDetails=============");
            Application.OpenURL("http://gdprinfo.example:33364/GdprServer/aosdesc.html");
        }
        #endregion GDPR





        #region TermsOfUse 
        private void CheckTermsOfUse()
        {

            Debug.Log("Loading_CheckTermsOfUse=============");
            // If terms are already agreed, or the system language is not Korean, flow goes to
            // MoreGame and then login. A Korean device without agreement opens the terms popup,
            // whose callback skips MoreGame and goes straight to login.
            if (SharedData.Instance.isTermsOfUseAgreed == true)
            {
                Step(TotalStep.MoreGame);
                return;
            }

            if (Application.systemLanguage == SystemLanguage.Korean)
                m_TermsOfUser.Open(()=>
                {
                    Step(TotalStep.Login);
                });
            else
                Step(TotalStep.MoreGame);
        }

        #endregion TermsOfUse

        #region Login
        private void CheckLogin()
        {
            Debug.Log("Loading_CheckLogin=============");
            // GetInt returns -1 when the key is missing, which casts to LoginType.None.
            loginType = (LoginType)PlayerPrefs.GetInt("LoginType", -1);
            // Device login is used when no type was ever saved, when Device was saved, or when
            // offline. This method only ever saves Device, so once this branch has run, later runs
            // take it again unless the preference changes.
            if (!PlayerPrefs.HasKey("LoginType") || loginType == LoginType.Device || SharedData.Instance.isOnline == false)
            {
                TLog.LogError("Device Login !!!!!!!");
                //비로그인
                SharedData.Instance.isPlatformLogin = false;
                PlayerPrefs.SetInt("LoginType", (int)LoginType.Device);
                Step(TotalStep.StartLoad);
            }
            else
            {
                // Loading continues to StartLoad whether or not platform login succeeded;
                // isSuccess is not checked.
                GameCenterManager.Instance.PlatformLogin((isSuccess) => {                  
                    Step(TotalStep.StartLoad);
                });          
            }
        }
        #endregion Login

        #region AnimationLoading
        IEnumerator PlayLoadingAnimation()
        {
            Debug.Log("Loading_PlayLoadingAnimation=============");
            // Waits one frame before the first toggle.
            yield return null;

            bool bShowLoading = true;

            // The flag is tested once per 0.5 second cycle, so the image stays in whichever state
            // it had when loading ended.
            while (m_bShowLoadingAnimation == true)
            {
                objImage_LOADING.SetActive(bShowLoading);

                yield return new WaitForSeconds(0.5f);

                bShowLoading = !bShowLoading;
            }
        }
        #endregion AnimationLoading

        #region LoadData
        void StartLoadData()
        {
            Debug.Log("Loading_StartLoadData=============");
            // OnFinish_LoadData is the continuation; from here on, progress is driven by
            // completion callbacks rather than by Step.
            i_objLoadData.StartLoadData( OnFinish_LoadData);        
        }
        public void OnFinish_LoadData()
        {
            Debug.Log("Loading_OnFinish_LoadData=============");
            // Moves the bar to 10%.
            stepOfLoading = StepOfLoading.FinishLoadData;
            LoadPlayerPrefs();
            // Init and isRestart run once StartPreloading has returned, which need not mean
            // preloading has finished.
            Inventory.Instance.Init();
            SharedData.Instance.isRestart = true;
        }

        void LoadPlayerPrefs()
        {
            Debug.Log("Loading_LoadPlayerPrefs=============");

            // OnFinish_ResourcePreload is passed as the continuation, together with
            // i_objHiddenObjectContainer.
            ResourceManager.Instance.StartPreloading(OnFinish_ResourcePreload, i_objHiddenObjectContainer);
        }
        #endregion LoadData

        public void OnFinish_ResourcePreload()
        {
            Debug.Log("Loading_OnFinish_ResourcePreload=============");
            // Moves the bar to 30%.
            stepOfLoading = StepOfLoading.FinishResourcePreload;
            PlayerPrefsManager.Instance.Allow_UpdatePlayerPrefs(true);

            Start_InitBilling();
        }

        void Start_InitBilling()
        {
            Debug.Log("Loading_Start_InitBilling=============");
            // The lobby starts whether or not billing initialisation succeeded.
            billing.BillingManager.Instance.InitBilling((bool isSuccess) => StartLobby());
        }

        void StartLobby()
        {
            Debug.Log("Loading_StartLobby=============");
            StartCoroutine(LoadMainScene());
        }

        IEnumerator LoadMainScene()
        {
            Debug.Log("Loading_LoadMainScene=============");

            // Set before the first yield, so Update switches to mapping scene progress onto
            // 50..100; with progress still 0, the bar shows 50.
            stepOfLoading = StepOfLoading.FinishInitBilling;

            yield return null;

            // Loads "Main" in single mode, replacing this scene; i_objGlobal survives because
            // Start marked it DontDestroyOnLoad.
            AsyncOperation objLoadingScene = SceneManager.LoadSceneAsync("Main");

            while (objLoadingScene.isDone == false)
            {
                // Update maps the scene's load progress onto the bar's upper half.
                fillAmountOfFillImage = objLoadingScene.progress;
                yield return null;
            }

            // Stops the blinking loop in PlayLoadingAnimation.
            m_bShowLoadingAnimation = false;
        }

        void SetTipRandomText()
        {
            Debug.Log("Loading_SetTipRandomText=============");
            LocalizationPhrase tipPhrase = LocalizationManager.Instance.GetRandomPhrase(DataGID.StringDataGID.TIP.ToString());

            // With no tip phrase, an error is logged and the text keeps whatever it already had.
            if (tipPhrase == null)
            {
                Debug.LogError("Not Tip Phrase!!!, Check Tip Phrase Data");
                return;
            }
            i_objLoadingText.GetComponent<Text>().text = tipPhrase.Text;
        }

        void setfillAmountOfFillImage(int percent)
        {
            // Converts a 0..100 percent to a fraction; for example, 30 gives 0.3. The float cast
            // avoids integer division, which would give 0.
            sliderLoading.value = (((float)percent) / 100);
        }

    }
}
