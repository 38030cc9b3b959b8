/*
 * Preloads character, vehicle and toy prefabs and creates hidden instances of them. LoadAndCreate
 * runs three pairs of coroutines in strict order. Each Start*Loading pass loads prefab assets with
 * Resources.LoadAsync into a cache keyed by file name, and the matching Create* pass clones them,
 * inactive, under the given parent and keyed by ID. When all six passes finish,
 * OnCompleteLoadEvent receives the five instance dictionaries. The file caches last for the
 * object's lifetime and are reused across runs, while the instance dictionaries are rebuilt on
 * every Create* pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using tangent.callerel.data;
using tangent.callerel.item;

namespace tangent.callerel.resource
{
    public class ResourcePreLoader : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake; later instances leave it alone, and it is cleared
        /// only when that same instance is destroyed.
        /// </summary>
        internal static ResourcePreLoader Instance;
        /// <summary>
        /// Instance dictionaries, created fresh by each Create* pass; the UI and InGame
        /// dictionaries of one kind hold the same objects.
        /// </summary>
        private Dictionary<string, GameObject> m_dicCharacterModel_UI;
        private Dictionary<string, GameObject> m_dicCharacterModel_InGame;
        private Dictionary<string, GameObject> m_dicVehicleModel_UI;
        private Dictionary<string, GameObject> m_dicVehicleModel_InGame;
        private Dictionary<string, GameObject> m_dicToyModel_InGame;

        /// <summary>
        /// Prefab caches keyed by file name; a null value records a file that failed to load, so
        /// that file is not requested again.
        /// </summary>
        private Dictionary<string, GameObject> m_prefabCharacterModelList = new Dictionary<string, GameObject>();
        private Dictionary<string, GameObject> m_prefabVehicleModelList = new Dictionary<string, GameObject>();
        private Dictionary<string, GameObject> m_prefabToyModelList = new Dictionary<string, GameObject>();

        /// <summary>
        /// Arguments arrive in this order: character UI, character in-game, vehicle UI, vehicle
        /// in-game, toy in-game.
        /// </summary>
        internal delegate void OnCompleteLoadDelegate(Dictionary<string, GameObject> dicCharacterModel_UI, Dictionary<string, GameObject> dicCharacterModel_InGame,
            Dictionary<string, GameObject> dicVehicleModel_UI, Dictionary<string, GameObject> dicVehicleModel_InGame, Dictionary<string, GameObject> dicToyModel_InGame);

        internal event OnCompleteLoadDelegate OnCompleteLoadEvent;

        public void Awake()
        {
            if (Instance == null)
                Instance = this;
        }



        public void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        /// <summary>
        /// Clears the character and vehicle caches and instance dictionaries; the toy dictionaries
        /// are left as they are, and the cloned objects are not destroyed. The instance
        /// dictionaries exist only after CreateCharacterModel and CreateVehicleModel have run, so
        /// call this only after a load.
        /// </summary>
        public void DataClear()
        {
            m_prefabCharacterModelList.Clear();
            m_prefabVehicleModelList.Clear();
            m_dicCharacterModel_UI.Clear();
            m_dicCharacterModel_InGame.Clear();
            m_dicVehicleModel_UI.Clear();
            m_dicVehicleModel_InGame.Clear();

        }
        public void StartLoading(Transform tfmParent)
        {
            // Nothing is returned; callers subscribe to OnCompleteLoadEvent to receive the
            // results.
            StartCoroutine(LoadAndCreate(tfmParent));
        }

        /// <summary>
        /// A leading yield lets one frame pass before loading begins.
        /// </summary>
        IEnumerator LoadAndCreate(Transform tfmParent) 
        {
            yield return null;
            // Each yield return StartCoroutine waits for the inner coroutine to finish, so every
            // Create* pass finds its cache already filled by the loading pass before it.
            yield return StartCoroutine(StartCharacterLoading());
            yield return StartCoroutine(CreateCharacterModel(tfmParent));

            yield return StartCoroutine(StartVehicleLoading());
            yield return StartCoroutine(CreateVehicleModel(tfmParent));

            yield return StartCoroutine(StartToyLoading());
            yield return StartCoroutine(CreateToyModel(tfmParent));

            // Raised only when there is at least one subscriber.
            if (OnCompleteLoadEvent != null)
                OnCompleteLoadEvent(m_dicCharacterModel_UI, m_dicCharacterModel_InGame, m_dicVehicleModel_UI, m_dicVehicleModel_InGame, m_dicToyModel_InGame);
        }







        internal IEnumerator StartCharacterLoading()
        {


            yield return null;

            // Costumes that share a UI model file load it only once; for example, two costumes
            // naming the same file cost one LoadAsync and later get two separate clones.
            foreach (CharacterData charData in CharacterDataManager.Instance.CharacterDataArray)
            {
                List<CostumeData> lstCosData = CostumeDataManager.Instance.GetCostumeDataByCharacterID(charData.CharacterID);

                foreach (CostumeData costumeData in lstCosData)
                {
                    string costumeID = CostumeDataManager.CostumeIDString(charData.CharacterID, costumeData.CostumeID);
                    GameObject prefabModelUI = null;

                    //UI 캐릭터 모델 Load
                    if (m_prefabCharacterModelList.TryGetValue(costumeData.PrefabUIModelFile, out prefabModelUI) == false)
                    {
                        // 비었으면 새로 만듬
                        ResourceRequest request = Resources.LoadAsync<GameObject>("ArtResources/Prefabs/Character/" + costumeData.PrefabUIModelFile);
                        // Polls once per frame until the asynchronous load completes.
                        while (request.isDone == false)
                            yield return null;

                        // A missing asset, or one that is not a GameObject, gives null; that null
                        // is still cached, and CreateCharacterModel skips null entries.
                        prefabModelUI = request.asset as GameObject;
                        if (prefabModelUI != null)
                            DontDestroyOnLoad(prefabModelUI);

                        //prefab모델을 재사용을 위해서 리스트에 추가
                        m_prefabCharacterModelList[costumeData.PrefabUIModelFile] = prefabModelUI;


                    }
                }
            }


        }

        IEnumerator CreateCharacterModel(Transform tfmParent)
        {
            yield return null;

            m_dicCharacterModel_UI = new Dictionary<string, GameObject>();
            m_dicCharacterModel_InGame = new Dictionary<string, GameObject>();

            foreach (CharacterData charData in CharacterDataManager.Instance.CharacterDataArray)
            {
                List<CostumeData> lstCosData = CostumeDataManager.Instance.GetCostumeDataByCharacterID(charData.CharacterID);

                foreach (CostumeData costume in lstCosData)
                {
                    string costumeID = CostumeDataManager.CostumeIDString(charData.CharacterID, costume.CostumeID);

                    // The indexer throws KeyNotFoundException if StartCharacterLoading did not
                    // first run over the same costume data.
                    GameObject prefabModelUIorigin = m_prefabCharacterModelList[costume.PrefabUIModelFile];

                    if (prefabModelUIorigin != null)
                    {
                        GameObject prefabModelUI = GameObject.Instantiate(prefabModelUIorigin);
                        prefabModelUI.SetActive(false);
                        prefabModelUI.transform.localScale = Vector3.one;
                        // Setting transform.parent keeps the world position; only the local scale
                        // is reset.
                        prefabModelUI.transform.parent = tfmParent;

                        m_dicCharacterModel_UI[costumeID] = prefabModelUI;
                        // Both dictionaries point to the same clone, so activating it for one use
                        // affects the other.
                        m_dicCharacterModel_InGame[costumeID] = prefabModelUI;
                    }

                    // Waiting two frames per costume spreads instantiation across frames.
                    yield return null;
                    yield return null;
                }
            }
        }




        // Vehicle Prefab loading
        internal IEnumerator StartVehicleLoading()
        {
            yield return null;

            // The game and UI model files are loaded each on its own, so a vehicle with a UI model
            // but no game model still has its UI model loaded.
            VehicleData[] vehicleDataList = VehicleDataManager.Instance.GetVehicleDataList();

            foreach (VehicleData vehicleData in vehicleDataList)
            {
                VehicleOptionData vehicleOptionData = vehicleData.GetOption();

                if (vehicleOptionData.PrefabGameModelFile != null && vehicleOptionData.PrefabGameModelFile.Length > 0)
                {
                    //GameModel 모델 Load

                    GameObject prefabGameModel = null;

                    // Game and UI model files share one cache, so a file used for both is loaded
                    // once; Add cannot collide because TryGetValue has just missed.
                    if (m_prefabVehicleModelList.TryGetValue(vehicleOptionData.PrefabGameModelFile, out prefabGameModel) == false)
                    {
                        // 비었으면 새로 만듬
                        ResourceRequest request = Resources.LoadAsync<GameObject>("ArtResources/Prefabs/Wing/" +vehicleOptionData.PrefabGameModelFile);
                        while (request.isDone == false)
                            yield return null;

                        prefabGameModel = request.asset as GameObject;
                        if (prefabGameModel != null)
                            DontDestroyOnLoad(prefabGameModel);

                        //prefab모델을 재사용을 위해서 리스트에 추가
                        m_prefabVehicleModelList.Add(vehicleOptionData.PrefabGameModelFile, prefabGameModel);

                        // The extra two frames happen only after a fresh load; cache hits continue
                        // at once.
                        yield return null;
                        yield return null;
                    }
                }


                if (vehicleOptionData.PrefabUIModelFile != null && vehicleOptionData.PrefabUIModelFile.Length > 0)
                {
                    //UI Model 모델 Load

                    GameObject prefabUIModel = null;

                    if (m_prefabVehicleModelList.TryGetValue(vehicleOptionData.PrefabUIModelFile, out prefabUIModel) == false)
                    {
                        // 비었으면 새로 만듬
                        ResourceRequest request = Resources.LoadAsync<GameObject>("ArtResources/Prefabs/Wing/" + vehicleOptionData.PrefabUIModelFile);
                        while (request.isDone == false)
                            yield return null;

                        prefabUIModel = request.asset as GameObject;
                        if (prefabUIModel != null)
                            DontDestroyOnLoad(prefabUIModel);

                        //prefab모델을 재사용을 위해서 리스트에 추가
                        m_prefabVehicleModelList[vehicleOptionData.PrefabUIModelFile] = prefabUIModel;

                        yield return null;
                        yield return null;
                    }

                }
            }
        }

        IEnumerator CreateVehicleModel(Transform tfmParent)
        {
            yield return null;

            m_dicVehicleModel_UI = new Dictionary<string, GameObject>();
            m_dicVehicleModel_InGame = new Dictionary<string, GameObject>();

            VehicleData[] vehicleDataList = VehicleDataManager.Instance.GetVehicleDataList();

            foreach (VehicleData vehicleData in vehicleDataList)
            {

                VehicleOptionData vehicleOptionData = vehicleData.GetOption();
                string vehicleID = VehicleDataManager.VehicleIDString(vehicleData.ID);

                // Only the UI model file is instantiated. Vehicles without one get no entry in
                // either dictionary and cost no frames.
                if (vehicleOptionData.PrefabUIModelFile != null && vehicleOptionData.PrefabUIModelFile.Length > 0)
                {
                    GameObject prefabModelUIorigin = m_prefabVehicleModelList[vehicleOptionData.PrefabUIModelFile];

                    if (prefabModelUIorigin != null)
                    {
                        GameObject prefabModelUI = GameObject.Instantiate(prefabModelUIorigin);
                        prefabModelUI.SetActive(false);
                        prefabModelUI.transform.localScale = Vector3.one;
                        prefabModelUI.transform.parent = tfmParent;

                        // 동거 InGame으로 사용하는데.. Cloth Simulation에 의해서 ..위치가 땅끝으로 사라지는 현상이 있어서 ....현재는... UIModel 로 사용하는 것으로 .... Hidden Object에 넣어둠...
                        m_dicVehicleModel_UI[vehicleID] = prefabModelUI;
                        m_dicVehicleModel_InGame[vehicleID] = prefabModelUI;
                    }

                    yield return null;
                    yield return null;
                }
            }
        }




        internal IEnumerator StartToyLoading()
        {
            yield return null;


            // Duplicate names in the list hit the cache on their second appearance.
            List<string> toyPrefabNameList = ToyDataManager.Instance.GetToyPrefabNameList();

            for (int i = 0; i < toyPrefabNameList.Count; i++)
            {

                GameObject prefabToy = null;

                if (m_prefabToyModelList.TryGetValue(toyPrefabNameList[i], out prefabToy) == false)
                {
                    // 비었으면 새로 만듬
                    ResourceRequest request = Resources.LoadAsync<GameObject>("ArtResources/Prefabs/Toy/" +toyPrefabNameList[i]);
                    while (request.isDone == false)
                        yield return null;

                    prefabToy = request.asset as GameObject;
                    if (prefabToy != null)
                        DontDestroyOnLoad(prefabToy);

                    //prefab모델을 재사용을 위해서 리스트에 추가
                    m_prefabToyModelList.Add(toyPrefabNameList[i], prefabToy);

                    yield return null;
                    yield return null;
                }
            }
        }

        IEnumerator CreateToyModel(Transform tfmParent)
        {
            yield return null;

            m_dicToyModel_InGame = new Dictionary<string, GameObject>();

            Dictionary<ITEM_PREDEFINED_ID, ToyData> toyDataList = ToyDataManager.Instance.GetToyDataList();

            foreach (var item in toyDataList)
            {
                // Toys are looked up by the enum key's name, so every ITEM_PREDEFINED_ID key must
                // match a name returned by GetToyPrefabNameList, or the indexer throws.
                GameObject prefabToyOrigin = m_prefabToyModelList[item.Key.ToString()];

                if (prefabToyOrigin != null)
                {
                    GameObject prefabToy = GameObject.Instantiate(prefabToyOrigin);
                    prefabToy.SetActive(false);
                    // Unlike characters and vehicles, toy clones keep the prefab's local scale,
                    // and they go only into the in-game dictionary.
                    prefabToy.transform.parent = tfmParent;
                    m_dicToyModel_InGame[item.Key.ToString()] = prefabToy;
                }

                yield return null;
                yield return null;
            }
        }
    }
}
