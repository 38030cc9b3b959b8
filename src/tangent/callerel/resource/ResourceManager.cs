using System;
using System.Collections.Generic;
using UnityEngine;

using tangent.callerel.constant;
using tangent.callerel.data;
using tangent.callerel.item;

namespace tangent.callerel.resource
{
    /// <summary>
    /// Hands out the models that ResourcePreLoader built under the hidden container. Each model has
    /// at most one holder: acquiring gives it to the latest requester, and only that holder's
    /// release puts it back, inactive, under the hidden container.
    /// </summary>
    public class ResourceManager
    {
        private static ResourceManager s_objSingleton = null;

        public static ResourceManager Instance
        {
            get
            {
                if (s_objSingleton == null)
                {
                    s_objSingleton = new ResourceManager();
                }

                return s_objSingleton;
            }
        }

        public delegate void ON_UI_START_USING_CHARACTER_MODELS();
        public delegate void ON_UI_END_USING_CHARACTER_MODELS();
        public delegate void ON_VEHICLE_MODEL_EVENT(object _requester, GameObject _model);

        /// <summary>
        /// A UI screen is about to borrow character models; in-game holders give theirs back.
        /// </summary>
        public event ON_UI_START_USING_CHARACTER_MODELS OnUIStartUsingCharacterModels;
        /// <summary>
        /// The UI screen has given the borrowed models back; in-game holders may acquire again.
        /// </summary>
        public event ON_UI_END_USING_CHARACTER_MODELS OnUIEndUsingCharacterModels;
        public event ON_VEHICLE_MODEL_EVENT OnVehicleModelAcquired;
        public event ON_VEHICLE_MODEL_EVENT OnVehicleModelReleased;

        private GameObject m_objHiddenContainer;
        private ResourcePreLoader m_objPreLoader;
        private Action m_fnOnFinishPreloading;

        // Tables delivered by ResourcePreLoader: characters keyed by CostumeIDString, vehicles by
        // VehicleIDString, toys by the ITEM_PREDEFINED_ID name.
        private Dictionary<string, GameObject> m_dicCharacterModel_UI;
        private Dictionary<string, GameObject> m_dicCharacterModel_InGame;
        private Dictionary<string, GameObject> m_dicVehicleModel_UI;
        private Dictionary<string, GameObject> m_dicVehicleModel_InGame;
        private Dictionary<string, GameObject> m_dicToyModel_InGame;

        /// <summary>
        /// Current holder of each handed-out model.
        /// </summary>
        private Dictionary<GameObject, object> m_dicModelHolder = new Dictionary<GameObject, object>();

        private ResourceManager()
        {
        }

        public void DataClear()
        {
            OnUIStartUsingCharacterModels = null;
            OnUIEndUsingCharacterModels = null;
            OnVehicleModelAcquired = null;
            OnVehicleModelReleased = null;

            m_dicModelHolder.Clear();

            s_objSingleton = null;
        }

        #region Preload
        /// <summary>
        /// Runs ResourcePreLoader on the hidden container; onFinish is called once the model tables
        /// are delivered.
        /// </summary>
        public void StartPreloading(Action onFinish, GameObject hiddenContainer)
        {
            m_objHiddenContainer = hiddenContainer;
            m_fnOnFinishPreloading = onFinish;

            m_objPreLoader = hiddenContainer.GetComponent<ResourcePreLoader>();
            if (m_objPreLoader == null)
                m_objPreLoader = hiddenContainer.AddComponent<ResourcePreLoader>();

            m_objPreLoader.OnCompleteLoadEvent += OnCompleteLoad;
            m_objPreLoader.StartLoading(hiddenContainer.transform);
        }

        void OnCompleteLoad(Dictionary<string, GameObject> dicCharacterModel_UI, Dictionary<string, GameObject> dicCharacterModel_InGame,
            Dictionary<string, GameObject> dicVehicleModel_UI, Dictionary<string, GameObject> dicVehicleModel_InGame, Dictionary<string, GameObject> dicToyModel_InGame)
        {
            m_objPreLoader.OnCompleteLoadEvent -= OnCompleteLoad;

            m_dicCharacterModel_UI = dicCharacterModel_UI;
            m_dicCharacterModel_InGame = dicCharacterModel_InGame;
            m_dicVehicleModel_UI = dicVehicleModel_UI;
            m_dicVehicleModel_InGame = dicVehicleModel_InGame;
            m_dicToyModel_InGame = dicToyModel_InGame;

            Action fnOnFinish = m_fnOnFinishPreloading;
            m_fnOnFinishPreloading = null;

            if (fnOnFinish != null)
                fnOnFinish();
        }
        #endregion Preload

        #region Acquire / Release
        public GameObject AcquireUICharacterModel(object requester, int characterID, int costumeID)
        {
            return Acquire(requester, m_dicCharacterModel_UI, CostumeDataManager.CostumeIDString(characterID, costumeID));
        }

        public GameObject AcquireGameCharacterModel(object requester, int characterID, int costumeID)
        {
            return Acquire(requester, m_dicCharacterModel_InGame, CostumeDataManager.CostumeIDString(characterID, costumeID));
        }

        /// <summary>
        /// The tables hold one model per vehicle, so the option does not change the model.
        /// </summary>
        public GameObject AcquireUIVehicleModel(object requester, int vehicleID, int option)
        {
            GameObject model = Acquire(requester, m_dicVehicleModel_UI, VehicleDataManager.VehicleIDString(vehicleID));

            if (model != null && OnVehicleModelAcquired != null)
                OnVehicleModelAcquired(requester, model);

            return model;
        }

        public GameObject AcquireGameVehicleModel(object requester, int vehicleID, int option)
        {
            GameObject model = Acquire(requester, m_dicVehicleModel_InGame, VehicleDataManager.VehicleIDString(vehicleID));

            if (model != null && OnVehicleModelAcquired != null)
                OnVehicleModelAcquired(requester, model);

            return model;
        }

        public GameObject AcquireGameToyModel(object requester, ITEM_PREDEFINED_ID toy)
        {
            return Acquire(requester, m_dicToyModel_InGame, toy.ToString());
        }

        public void ReleaseCharacterModel(object requester, GameObject model)
        {
            Release(requester, model);
        }

        public void ReleaseVehicleModel(object requester, GameObject model)
        {
            Release(requester, model);
        }

        public void ReleaseToyModel(object requester, GameObject model)
        {
            Release(requester, model);
        }

        /// <summary>
        /// Null when the table is not loaded or has no model for the key. A model held by someone
        /// else passes to the requester, whose later release is the one that counts.
        /// </summary>
        GameObject Acquire(object requester, Dictionary<string, GameObject> dicModel, string strKey)
        {
            GameObject model = null;

            if (dicModel == null || dicModel.TryGetValue(strKey, out model) == false || model == null)
                return null;

            m_dicModelHolder[model] = requester;

            return model;
        }

        /// <summary>
        /// Ignored unless the requester holds the model. Vehicle models raise OnVehicleModelReleased
        /// whichever release method gave them back.
        /// </summary>
        void Release(object requester, GameObject model)
        {
            if (model == null)
                return;

            object holder = null;
            if (m_dicModelHolder.TryGetValue(model, out holder) == false || holder != requester)
                return;

            m_dicModelHolder.Remove(model);

            model.SetActive(false);
            // Local values are kept, as the callers parent the model with SetParent(.., false).
            model.transform.SetParent(m_objHiddenContainer.transform, false);

            if (IsVehicleModel(model) && OnVehicleModelReleased != null)
                OnVehicleModelReleased(requester, model);
        }

        bool IsVehicleModel(GameObject model)
        {
            return (m_dicVehicleModel_UI != null && m_dicVehicleModel_UI.ContainsValue(model))
                || (m_dicVehicleModel_InGame != null && m_dicVehicleModel_InGame.ContainsValue(model));
        }
        #endregion Acquire / Release

        #region Event
        public void DispatchUIStartUsingCharacterModelsEvent()
        {
            if (OnUIStartUsingCharacterModels != null)
                OnUIStartUsingCharacterModels();
        }

        public void DispatchUIEndUsingCharacterModelsEvent()
        {
            if (OnUIEndUsingCharacterModels != null)
                OnUIEndUsingCharacterModels();
        }
        #endregion Event

        #region Icon / Item model
        public Sprite GetIcon(int itemID)
        {
            return Resources.Load<Sprite>(SpritePath.ITEM_ICON + itemID.ToString());
        }

        public Sprite GetIcon(Item item)
        {
            return GetIcon(item.ID);
        }

        /// <summary>
        /// Set products are the event products and have their own icon folder.
        /// </summary>
        public Sprite GetIcon(ProductData productData)
        {
            if (productData is SetProductData)
                return Resources.Load<Sprite>(SpritePath.EVENT_PRODUCT_ICON + productData.ID.ToString());

            return Resources.Load<Sprite>(SpritePath.STORE_PRODUCT_ICON + productData.ID.ToString());
        }

        public Sprite GetVehicleSkillIconMini(VehicleSkillType skillType)
        {
            return Resources.Load<Sprite>(SpritePath.VEHICLE_SKILL_ICON_MINI + skillType.ToString());
        }

        /// <summary>
        /// A new instance each call, not tracked here; the caller removes it.
        /// </summary>
        public GameObject LoadItemModel(ITEM_PREDEFINED_ID itemID)
        {
            GameObject prefab = Resources.Load<GameObject>(ModelPath.ITEM + itemID.ToString());

            return GameObject.Instantiate(prefab);
        }
        #endregion Icon / Item model
    }
}
