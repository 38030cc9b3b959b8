/*
 * Loads every data table the game needs at startup, either from CSV text assets under Resources or
 * from published Google spreadsheet sheets, and hands each CSV text to its DataLoader.
 * StartLoadData stores a finish callback and starts the LoadGameData coroutine. That coroutine
 * rebuilds the loader table and walks it in order, waiting for each CSV to be read before moving
 * on. For every entry, DataType picks the Resources folder or the spreadsheet key, and the GID
 * picks the file name or sheet. On a restart a loader's DataClear runs just before its SetData,
 * and the finish callback fires once after the last entry.
 */
using System.Collections;
using UnityEngine;

namespace tangent.callerel.data
{
    public class LoadData : MonoBehaviour
    {
        /// <summary>
        /// Folder prefixes under a Resources folder, one per DataLoaderInfo.DataType;
        /// ResourcePathByType picks one and the GID number is appended to form the Resources.Load
        /// path.
        /// </summary>
        public const string DATA_DIR_GAME = "GameData/";
        public const string DATA_DIR_STRING = "StringData/";
        public const string DATA_DIR_INGAME = "InGameData/";

        /// <summary>
        /// Unlike the DATA_DIR_* prefixes, this path includes the Resources folder itself, so it is
        /// a project path rather than a Resources.Load path.
        /// </summary>
        public const string DATA_SAVE_DIR_ROOT = "Assets/Resources/";

        /// <summary>
        /// Read once per loader in LoadGameData: false loads CSV text assets from Resources, true
        /// downloads each sheet through the spreadsheet URL.
        /// </summary>
        public bool i_bLoadFromGoogleDrive = false;
        /// <summary>
        /// Spreadsheet keys chosen by GoogleDriveKey from a loader's DataType; they fill the {0}
        /// slot of the download URL and matter only when loading from Google Drive.
        /// </summary>
        public string i_strKey_GameData;
        public string i_strKey_StringData;
        public string i_strKey_InGameData;

        /// <summary>
        /// {0} takes the spreadsheet key and {1} the sheet GID, so each DataLoaderInfo entry
        /// downloads one sheet exported as CSV.
        /// </summary>
        private const string STRING_FORMAT_GOOGLEDRIVE_URL = "https://docs.google.com/spreadsheet/pub?key={0}&single=true&output=csv&gid={1}";

        #region Member Variable Declaration Block
        /// <summary>
        /// Set by StartLoadData and invoked once LoadGameData has passed every loader entry.
        /// </summary>
        private ON_FINISH_LOADDATA m_fnOnFinishLoadData = null;
        /// <summary>
        /// Rebuilt on each LoadGameData run, so loaders created with new are fresh each time while
        /// those taken from a singleton Instance are reused.
        /// </summary>
        private DataLoaderInfo[] m_aDataLoader = null;
        #endregion

        #region Event Block
        /// <summary>
        /// A event of the moment of complete of the game data loading
        /// </summary>
        public delegate void ON_FINISH_LOADDATA();
        #endregion

        #region CallBack Block
        #endregion

        #region UnityFunction
        /// <summary>
        /// Only writes each GameDataGID name to the log, skipping the MAX sentinel; no data is
        /// loaded here.
        /// </summary>
        private void Start()
        {
            foreach (DataGID.GameDataGID eGID in System.Enum.GetValues(typeof(DataGID.GameDataGID)))
            {
                if (eGID != DataGID.GameDataGID.MAX)
                    UnityEngine.Debug.Log("DataGID : " + eGID.ToString());
            }
        }
        #endregion

        #region Public Function

        /// <summary>
        /// A checking method of data load from csv data file which was made from UTC or Google-Drive
        /// </summary>
        /// <param name="fnOnFinish"></param>
        public void StartLoadData(ON_FINISH_LOADDATA fnOnFinish)
        {
            // The callback must be stored before the coroutine starts because LoadGameData reads
            // this field when it finishes.
            m_fnOnFinishLoadData = fnOnFinish;
            StartCoroutine(LoadGameData());
        }

        #endregion

        #region Private Function

        #region Data Load
        /// <summary>
        /// csv 파일로 필드 데이터 읽어 들이는 코루틴
        /// </summary>
        /// <returns></returns>
        public IEnumerator LoadGameData()
        {
            // Waits one frame, so building the loader table and the first load happen on the next
            // frame rather than inside the StartLoadData call.
            yield return null;

            InitDataLoaderInfoList();
            // Each nested coroutine is awaited before the next entry, so loaders receive data
            // strictly in array order and the delegates below run for the current objLoader before
            // the loop advances.
            foreach (DataLoaderInfo objLoader in m_aDataLoader)
            {
                if (!i_bLoadFromGoogleDrive)
                {
                    yield return StartCoroutine(LoadCSVFromLocal(
                        objLoader: objLoader,
                        fnOnFinish: delegate (string strCSV)
                        {
                            objLoader.m_objLoader.SetData(strCSV);
                        },
                        fnOnRestart: delegate ()
                        {
                            objLoader.m_objLoader.DataClear();
                        })
                    );
                }
                else
                {
                    // Only the type and GID are passed, since the remote path needs a spreadsheet
                    // key and sheet number rather than the loader entry itself.
                    yield return StartCoroutine(LoadCSVFromGoogleDrive(
                        eType: objLoader.m_eType,
                        nGID: objLoader.m_nGID,
                        fnOnFinish: delegate (string strCSV)
                        {
                            objLoader.m_objLoader.SetData(strCSV);
                        },
                        fnOnRestart: delegate ()
                        {
                            objLoader.m_objLoader.DataClear();
                        })
                    );
                }
            }

            // Runs after the last entry on either path, including when a remote sheet failed,
            // because a failure does not stop the loop.
            m_fnOnFinishLoadData();
        }
        #region csv 파일을 읽어들이기 위한 함수
        /// <summary>
        /// Reads synchronously; it is a coroutine only so both branches of LoadGameData can be
        /// awaited the same way, and yield break ends it at once.
        /// </summary>
        private IEnumerator LoadCSVFromLocal(DataLoaderInfo objLoader, OnFinishLoadCSV fnOnFinish, OnRestartLoadCSV fnOnRestart)
        {
            // The path is the type folder plus the GID number, so a GAME entry whose GID value is
            // 5 loads GameData/5 from Resources.
            var objCSVFile = Resources.Load(ResourcePathByType(objLoader.m_eType) + objLoader.m_nGID) as TextAsset;

            // On restart the loader's old data is cleared before the new CSV is applied, so
            // SetData starts from empty.
            if (SharedData.Instance.isRestart)
                fnOnRestart();

            fnOnFinish(objCSVFile.text);
            yield break;
        }

        /// <summary>
        /// Callbacks shared by both load paths: one receives the CSV text, the other clears a
        /// loader on restart.
        /// </summary>
        delegate void OnFinishLoadCSV(string strCSV);
        delegate void OnRestartLoadCSV();

        private IEnumerator LoadCSVFromGoogleDrive(DataLoaderInfo.DataType eType, int nGID, OnFinishLoadCSV fnOnFinish, OnRestartLoadCSV fnOnRestart)
        {
            // A type without a key field yields an empty key here, which still goes into the URL.
            string strKey = GoogleDriveKey(eType);
            yield return StartCoroutine(LoadFileFromGoogleDrive(strKey, nGID, fnOnFinish, fnOnRestart));
        }

        /// <summary>
        /// Maps each DataType to its inspector key field; MAX or any other value falls through and
        /// returns an empty string.
        /// </summary>
        private string GoogleDriveKey(DataLoaderInfo.DataType eType)
        {
            string strKey = string.Empty;
            switch (eType)
            {
                case DataLoaderInfo.DataType.GAME:
                    strKey = i_strKey_GameData;
                    break;
                case DataLoaderInfo.DataType.STRING:
                    strKey = i_strKey_StringData;
                    break;
                case DataLoaderInfo.DataType.INGAME:
                    strKey = i_strKey_InGameData;
                    break;
            }

            return strKey;
        }

        /// <summary>
        /// Same mapping as GoogleDriveKey but to the Resources folder prefix; MAX yields an empty
        /// prefix, leaving just the GID as the path.
        /// </summary>
        private string ResourcePathByType(DataLoaderInfo.DataType eType)
        {
            var strType = string.Empty;
            switch (eType)
            {
                case DataLoaderInfo.DataType.GAME:
                    strType = DATA_DIR_GAME;
                    break;
                case DataLoaderInfo.DataType.STRING:
                    strType = DATA_DIR_STRING;
                    break;
                case DataLoaderInfo.DataType.INGAME:
                    strType = DATA_DIR_INGAME;
                    break;
            }
            return strType;
        }

        private IEnumerator LoadFileFromGoogleDrive(string strKey, int nGID, OnFinishLoadCSV fnOnFinish, OnRestartLoadCSV fnOnRestart)
        {
            //데이터를 가져온다.
            string strUrl = string.Format(STRING_FORMAT_GOOGLEDRIVE_URL, strKey, nGID);
            // Yielding the WWW object suspends this coroutine until the download has finished,
            // with or without an error.
            WWW objWWW = new WWW(strUrl);
            yield return objWWW;

            // Success needs a finished request and no error text; only then are the restart clear
            // and SetData applied.
            if (objWWW.isDone == true && string.IsNullOrEmpty(objWWW.error))
            {
                if (SharedData.Instance.isRestart)
                    fnOnRestart();

                fnOnFinish(objWWW.text);
            }
            else
            {
                // On failure the key and GID are logged and the editor is paused with Debug.Break;
                // no callback runs, so that loader's data is left as it was and loading goes on
                // with the next entry.
                UnityEngine.Debug.LogError("fail to load csv file from google drive : " + strKey + ", " + nGID.ToString());
                UnityEngine.Debug.Break();
            }
            // Disposed on both paths, once the text has been handed over or the failure logged.
            objWWW.Dispose();
        }

        /// <summary>
        /// Each entry pairs a DataType, which selects the folder or spreadsheet key, a GID cast to
        /// int, which names the file or sheet, and the loader receiving the CSV. Some loaders are
        /// singleton Instances and others are created here, such as two MysteryBoxDataLoaders told
        /// apart by their item ID. The array order is the load order.
        /// </summary>
        void InitDataLoaderInfoList()
        {
            m_aDataLoader = new DataLoaderInfo[]
            {
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.GAME,
                    m_nGID = (int)DataGID.GameDataGID.ETC_CONFIG,
                    m_objLoader = new EtcConfigDataLoader()
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.GAME,
                    m_nGID = (int)DataGID.GameDataGID.CHARACTER,
                    m_objLoader = CharacterDataManager.Instance
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.GAME,
                    m_nGID = (int)DataGID.GameDataGID.ITEM,
                    m_objLoader = ItemDataManager.Instance
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.GAME,
                    m_nGID = (int)DataGID.GameDataGID.COSTUME,
                    m_objLoader = CostumeDataManager.Instance
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.GAME,
                    m_nGID = (int)DataGID.GameDataGID.DAILY_MISSION,
                    m_objLoader = DailyMissionDataManager.Instance
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.GAME,
                    m_nGID = (int)DataGID.GameDataGID.DAILY_MISSION_REWARD,
                    m_objLoader = new DailyMissionRewardLoader()
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.GAME,
                    m_nGID = (int)DataGID.GameDataGID.MISSIONSET,
                    m_objLoader = new MissionSetDataLoader()
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.GAME,
                    m_nGID = (int)DataGID.GameDataGID.MISSION,
                    m_objLoader = new MissionDataLoader()
                },

                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.GAME,
                    m_nGID = (int)DataGID.GameDataGID.ACHIEVEMENT,
                    m_objLoader = new AchievementDataLoader()
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.GAME,
                    m_nGID = (int)DataGID.GameDataGID.WEEKLY_EVENT,
                    m_objLoader = WeeklyEventManager.Instance
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.GAME,
                    m_nGID = (int)DataGID.GameDataGID.PRODUCT,
                    m_objLoader = ProductDataManager.Instance
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.GAME,
                    m_nGID = (int)DataGID.GameDataGID.INSTANT_ITEM_DURATION,
                    m_objLoader = InstantItemDurationDataManager.Instance
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.GAME,
                    m_nGID = (int)DataGID.GameDataGID.VEHICLE,
                    m_objLoader = VehicleDataManager.Instance
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.GAME,
                    m_nGID = (int)DataGID.GameDataGID.MYSTERY_BOX,
                    m_objLoader = new MysteryBoxDataLoader(item.ITEM_PREDEFINED_ID.T_RANDOM_BOX)
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.GAME,
                    m_nGID = (int)DataGID.GameDataGID.SUPER_MYSTERY_BOX,
                    m_objLoader = new MysteryBoxDataLoader(item.ITEM_PREDEFINED_ID.T_SUPER_RANDOM_BOX)
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.GAME,
                    m_nGID = (int)DataGID.GameDataGID.EARN_COIN,
                    m_objLoader = new EarnCoinDataLoader()
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.GAME,
                    m_nGID = (int)DataGID.GameDataGID.TOY,
                    m_objLoader = ToyDataManager.Instance
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.STRING,
                    m_nGID = (int)DataGID.StringDataGID.CHARACTER_NAME,
                    m_objLoader = CharacterNameManager.Instance
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.STRING,
                    m_nGID = (int)DataGID.StringDataGID.COSTUME_NAME,
                    m_objLoader = CostumeNameManager.Instance
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.STRING,
                    m_nGID = (int)DataGID.StringDataGID.UI,
                    m_objLoader = new DisplayStringDataLoader(DataGID.StringDataGID.UI, DISPLAYSTRING_CATEGORY_TYPE.UI )
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.STRING,
                    m_nGID = (int)DataGID.StringDataGID.MISSION,
                    m_objLoader = new MissionStringLoader()
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.STRING,
                    m_nGID = (int)DataGID.StringDataGID.ACHIEVEMENT,
                    m_objLoader = new AchievementStringLoader()
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.STRING,
                    m_nGID = (int)DataGID.StringDataGID.PRODUCT,
                    m_objLoader = new ProductDataStringLoader()
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.STRING,
                    m_nGID = (int)DataGID.StringDataGID.ITEM,
                    m_objLoader = new ItemStringLoader()
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.STRING,
                    m_nGID = (int)DataGID.StringDataGID.COUNTRY,
                    m_objLoader = new CountryDataLoader()
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.STRING,
                    m_nGID = (int)DataGID.StringDataGID.VEHICLE_NAME,
                    m_objLoader = new VehicleDataStringLoader()
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.INGAME,
                    m_nGID = (int)DataGID.InGameDataGID.PLATFORM_DATA,
                    m_objLoader = PlatformDataLoader.Instance
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.INGAME,
                    m_nGID = (int)DataGID.InGameDataGID.PATTERNITEM_DATA,
                    m_objLoader = PatternItemDataManager.Instance
                },
                new DataLoaderInfo
                {
                    m_eType = DataLoaderInfo.DataType.INGAME,
                    m_nGID = (int)DataGID.InGameDataGID.CONFING,
                    m_objLoader = new TomInGameConfig()
                },
            };
        }

        /// <summary>
        /// Private record tying one table to its loader; only LoadGameData and the helpers it calls
        /// read it.
        /// </summary>
        class DataLoaderInfo
        {
            public enum DataType
            {
                GAME,
                STRING,
                INGAME,
                /// <summary>
                /// MAX has no case in GoogleDriveKey or ResourcePathByType, so it maps to empty
                /// strings there.
                /// </summary>
                MAX,
            }

            public DataType m_eType;
            /// <summary>
            /// Used both as the Resources file name and as the sheet gid, so a local file must be
            /// named by this number.
            /// </summary>
            public int m_nGID;
            public DataLoader m_objLoader;
        }
        #endregion
        #endregion
        #endregion
    }
}
