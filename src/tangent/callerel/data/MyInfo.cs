/*
 * Holds the local player's persisted profile: user ID, selected character, costume, vehicle, dog
 * toy and top score. Each value lives in a PlayerPrefs container that writes itself through
 * PlayerPrefsManager whenever it is set. The change methods store the new value first and then
 * raise the matching event, so listeners read the updated value. The private constructor reads the
 * stored selections and falls back to 0 when the inventories report them as not owned.
 */
using UnityEngine;

namespace tangent.callerel.data
{
    public class MyInfo
    {
        static private MyInfo s_objSingleton;
        static public MyInfo Instance
        {
            get
            {
                if (MyInfo.s_objSingleton == null)
                {
                    s_objSingleton = new MyInfo();
                }
                return MyInfo.s_objSingleton;
            }
        }

        private PlayerPrefsString m_ppsUserID;
        public string UserID { get { return m_ppsUserID.Value; } }

        private PlayerPrefsInteger m_ppnCurrentCharacterID;
        public int CurrentCharacterID { get { return m_ppnCurrentCharacterID.Value; } }
        private PlayerPrefsInteger m_ppnCurrentCostumeID;
        public int CurrentCostumeID { get { return m_ppnCurrentCostumeID.Value; } }

        private PlayerPrefsInteger m_ppnCurrentVehicleID;
        public int CurrentVehicleID { get { return m_ppnCurrentVehicleID.Value; } }
        /// <summary>
        /// Filled on the first read of CurrentVehicleState and replaced only in ChangeVehicle.
        /// </summary>
        private item.VehicleState m_objCurrentVehicleState;
        public item.VehicleState CurrentVehicleState
        {
            get
            {
                if (m_objCurrentVehicleState == null)
                {
                    m_objCurrentVehicleState = item.VehicleInventory.Instance.GetVehicleState(m_ppnCurrentVehicleID.Value);
                }
                return m_objCurrentVehicleState;
            }
        }

        private PlayerPrefsLong m_pplMyTopScore;
        public long MyTopScore { get { return m_pplMyTopScore.Value; } }

        private PlayerPrefsInteger m_ppnCurrentDogtoyID;
        public int CurrentDogtoyID { get { return m_ppnCurrentDogtoyID.Value; } }

        private const string SK = "YOUR_SECRET_KEY";

        /// <summary>
        /// Creating the containers can write defaults straight to PlayerPrefs through their
        /// SetValue calls. Building this instance also reads CharacterInventory and
        /// VehicleInventory, so those must be usable before MyInfo.Instance is first read.
        /// </summary>
        private MyInfo()
        {
            m_ppsUserID = PlayerPrefsString.Create("UserID", string.Empty);
            m_ppnCurrentCharacterID = PlayerPrefsInteger.Create("CharacterID", 0);
            m_ppnCurrentCostumeID = PlayerPrefsInteger.Create("CostumeID", 0);
            m_ppnCurrentVehicleID = PlayerPrefsInteger.Create("VehicleID", 0);
            m_pplMyTopScore = PlayerPrefsLong.Create("MyTopScore", 0);
            m_ppnCurrentDogtoyID = PlayerPrefsInteger.Create("EquipBoneID", 28);

            // Character and costume are checked as a pair: if that costume is not owned for that
            // character, both fall back to 0.
            if (!item.CharacterInventory.Instance.HasCostume(m_ppnCurrentCharacterID.Value, m_ppnCurrentCostumeID.Value)) 
            {
                m_ppnCurrentCharacterID.SetValue(0);
                m_ppnCurrentCostumeID.SetValue(0);
            }

            if (!item.VehicleInventory.Instance.HasVehicle(m_ppnCurrentVehicleID.Value))
            {
                m_ppnCurrentVehicleID.SetValue(0);
            }
        }
		
        public event OnCharacterChanged m_onCharacterChanged;
        public delegate void OnCharacterChanged();

        public void ChangeCharacterDefault()
        {
            ChangeCharacter(0, 0);
        }

        /// <summary>
        /// Stores the IDs as given, with no ownership check; the event fires only after both values
        /// are stored.
        /// </summary>
        public void ChangeCharacter(int nCharacterID, int nCostumeID)
        {
			m_ppnCurrentCharacterID.SetValue(nCharacterID);
			m_ppnCurrentCostumeID.SetValue(nCostumeID);

            if (m_onCharacterChanged != null)
            {
                m_onCharacterChanged.Invoke();
            }
        }

        public event OnVehicleChanged m_onVehicleChanged;
        public delegate void OnVehicleChanged();
        public void ChangeVehicle(int nVehicleID)
        {
            m_ppnCurrentVehicleID.SetValue(nVehicleID);
            // Refreshes the cached state so that CurrentVehicleState matches the new ID.
            m_objCurrentVehicleState = item.VehicleInventory.Instance.GetVehicleState(m_ppnCurrentVehicleID.Value);

            if (m_onVehicleChanged != null)
            {
                m_onVehicleChanged.Invoke();
            }
        }
        
        public event OnToyChanged m_onToyChanged;
        public delegate void OnToyChanged();
        public void ChangeDogtoy(int nDogtoyID)
        {
            m_ppnCurrentDogtoyID.SetValue(nDogtoyID);
            if (m_onToyChanged != null)
            {
                m_onToyChanged.Invoke();
            }
        }

        /// <summary>
        /// Replaces the score only when the new one is strictly higher. With a stored 500, a score
        /// of 500 returns false, while 501 stores 501, notifies UserTaskManager and returns true.
        /// </summary>
        public bool SetMyTopScore(long lScore)
        {
            if (MyTopScore < lScore)
            {
                m_pplMyTopScore.SetValue(lScore);
                UserTaskManager.Instance.OnBreakMyTopScore();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads Android's Settings.Secure android_id through JNI, using the current activity's
        /// content resolver, and keeps its last 12 characters; Substring throws if the ID is
        /// shorter than 12.
        /// </summary>
        private string CreateUserId()
        {
            AndroidJavaClass current_activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject context_resolver = current_activity.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getContentResolver");
            AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
            string openUDID = secure.CallStatic<string>("getString", context_resolver, "android_id");

            return openUDID.Substring(openUDID.Length - 12);
        }
    }
}
