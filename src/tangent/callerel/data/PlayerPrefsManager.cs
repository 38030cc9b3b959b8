/*
 * Persists typed values through Unity PlayerPrefs and mirrors them into SharedData's local data.
 * Each container subclass holds one key's value in memory; setting it marks it dirty and asks the
 * manager to write it at once, which happens only while updates are allowed. Containers made
 * through Create register with the manager, so SaveAllForce can flush every dirty one at once
 * regardless of the allow flag. Inhibit_UpdatePlayerPrefs defers writes, and
 * Allow_UpdatePlayerPrefs lifts the deferral and, by default, flushes whatever piled up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace tangent.callerel.data
{
    public class PlayerPrefsManager
    {
        static private PlayerPrefsManager s_objSingleton;
        static public PlayerPrefsManager Instance
        {
            get
            {
                if (PlayerPrefsManager.s_objSingleton == null)
                {
                    s_objSingleton = new PlayerPrefsManager();
                }
                return PlayerPrefsManager.s_objSingleton;
            }
        }

        /// <summary>
        /// Holds every container made through Create; nothing removes entries from it.
        /// </summary>
        private List<PlayerPrefsContainer> m_listPlayerPrefsContainer;

        /// <summary>
        /// While this is false, SaveOne skips writing, and changed values stay dirty until a forced
        /// save.
        /// </summary>
        private bool m_bAllow_UpdatePlayerPrefs;

        private PlayerPrefsManager()
        {
            m_listPlayerPrefsContainer = new List<PlayerPrefsContainer>();

            // Writes start out allowed; the flush here finds no containers yet, so it only calls
            // PlayerPrefs.Save.
            Allow_UpdatePlayerPrefs();
        }

        public bool HasKey(string strKey)
        {
            return PlayerPrefs.HasKey(strKey);
        }

        public void SetString(string strKey, string strValue)
        {
            PlayerPrefs.SetString(strKey, strValue);
        }

        public string GetString(string strKey)
        {
            return PlayerPrefs.GetString(strKey);
        }

        /// <summary>
        /// Integers are stored as strings rather than with PlayerPrefs.SetInt, so GetInt parses
        /// them back; int.Parse throws FormatException on text that is not a number.
        /// </summary>
        public void SetInt(string strKey, int nValue)
        {
            SetString(strKey, nValue.ToString());
        }

        public int GetInt(string strKey)
        {
            return int.Parse(GetString(strKey));
        }

        /// <summary>
        /// Any nonzero stored integer reads as true, and 0 reads as false.
        /// </summary>
        public bool GetBool(string strKey)
        {
            return System.Convert.ToBoolean(GetInt(strKey));
        }

        PlayerPrefsInteger m_ppnFirstRun;
        /// <summary>
        /// On a first run, when FirstRun is missing or 0, every PlayerPrefs key is deleted and
        /// FirstRun is written as 1 directly, bypassing the container, whose in-memory value stays
        /// 0. Keys that other containers already wrote are deleted too. Those containers keep their
        /// values in memory and write them again only when set.
        /// </summary>
        public void CheckFirst()
        {
            Debug.Log("PlayerPrefsManager_CheckFirst==========");

            m_ppnFirstRun = PlayerPrefsInteger.Create("FirstRun", 0);
            if (m_ppnFirstRun.Value == 0)
            {
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
                SetInt("FirstRun", 1);
                Debug.LogError("First Run!!!");
            }
        }

        public void Load()
        {
        }

        public void AddPlayerPrefsContainer(PlayerPrefsContainer objContainer)
        {
            m_listPlayerPrefsContainer.Add(objContainer);
        }

        /// <summary>
        /// Writes and flushes one container only while updates are allowed; otherwise the container
        /// stays dirty for a later SaveAllForce.
        /// </summary>
        public void SaveOne(PlayerPrefsContainer objContainer)
        {
            if (IsAllow_UpdatePlayerPrefs)
            {
                objContainer.SetPlayerPrefsValue();
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Ignores the allow flag. Clean containers skip their write, and a single PlayerPrefs.Save
        /// then flushes everything.
        /// </summary>
        public void SaveAllForce()
        {
            foreach (PlayerPrefsContainer objContainer in m_listPlayerPrefsContainer)
            {
                objContainer.SetPlayerPrefsValue();
            }
            PlayerPrefs.Save();
        }

        bool IsAllow_UpdatePlayerPrefs
        {
            get { return m_bAllow_UpdatePlayerPrefs; }
        }

        public void Inhibit_UpdatePlayerPrefs()
        {
            m_bAllow_UpdatePlayerPrefs = false;
        }

        /// <summary>
        /// Passing false re-enables writes without flushing, so values changed while writes were
        /// inhibited stay dirty until they are set again or force-saved.
        /// </summary>
        public void Allow_UpdatePlayerPrefs(bool bFlush = true)
        {
            m_bAllow_UpdatePlayerPrefs = true;

            if (bFlush)
            {
                SaveAllForce();
            }
        }
    }

    /// <summary>
    /// Provides the shared dirty-flag logic. A set marks the value dirty and requests a save; each
    /// subclass's SetPlayerPrefsValue writes only when dirty and then clears the flag, so repeated
    /// flushes skip unchanged values.
    /// </summary>
    public abstract class PlayerPrefsContainer
    {
        protected string m_strKey;
        bool m_bDirty;
        abstract public void SetPlayerPrefsValue();

        protected bool IsDirty
        {
            get { return m_bDirty; }
        }

        void SetDirty()
        {
            m_bDirty = true;
        }
        protected void ResetDirty()
        {
            m_bDirty = false;
        }

        /// <summary>
        /// The dirty flag must be set before SaveOne, so that an inhibited write keeps the change
        /// pending for SaveAllForce.
        /// </summary>
        protected void SaveToPlayerPrefs()
        {
            SetDirty();
            PlayerPrefsManager.Instance.SaveOne(this);
        }
    }

    public class PlayerPrefsInteger : PlayerPrefsContainer
    {
        int m_nValue;
        int m_nScrambleDelta;

        /// <summary>
        /// Loads from SharedData when isCloudLoad is set and from PlayerPrefs otherwise, falling
        /// back to the default when the key is absent. Every branch goes through SetValue, so even
        /// a value just read is marked dirty and written back at once while writes are allowed.
        /// </summary>
        private PlayerPrefsInteger(string strKey, int nDefaultValue)
        {
            m_strKey = strKey;

            if (SharedData.Instance.isCloudLoad == true)
            {
                if(SharedData.Instance.GetLocalDataKey(strKey) != null)
                {
                    // The cloud value is converted with Convert.ToInt32, which throws on text that
                    // is not a number.
                    SetValue(Convert.ToInt32(SharedData.Instance.GetLocalDataKey(strKey)));
                }
                else
                {
                    SetValue(nDefaultValue);
                }
            }
            else
            {
                if (false == PlayerPrefsManager.Instance.HasKey(strKey))
                {
                    SetValue(nDefaultValue);
                    return;
                }

                SetValue(PlayerPrefsManager.Instance.GetInt(strKey));
            }
        }

        public static PlayerPrefsInteger Create(string strKey, int nDefaultValue)
        {
            PlayerPrefsInteger pc = new PlayerPrefsInteger(strKey, nDefaultValue);
            PlayerPrefsManager.Instance.AddPlayerPrefsContainer(pc);

            return pc;
        }

        public void SetValue(int nValue)
        {
            m_nValue = nValue;

            SaveToPlayerPrefs();
        }

        public int Value
        {
            get { return m_nValue; }
        }

        /// <summary>
        /// Writes the same value to SharedData and, as decimal text, to PlayerPrefs.
        /// </summary>
        public override void SetPlayerPrefsValue()
        {
            if (!IsDirty)
            {
                return;
            }

            SharedData.Instance.SetLocalData(m_strKey, Value);
            PlayerPrefsManager.Instance.SetInt(m_strKey, Value);

            ResetDirty();
        }
    }

    public class PlayerPrefsString : PlayerPrefsContainer
    {
        string m_strValue;

        private PlayerPrefsString(string strKey, string strDefaultValue)
        {
            m_strKey = strKey;

            if (SharedData.Instance.isCloudLoad == true)
            {
                if (SharedData.Instance.GetLocalDataKey(strKey) != null)
                {
                    SetValue(SharedData.Instance.GetLocalDataKey(strKey).ToString());
                }
                else
                {
                    SetValue(strDefaultValue);
                }
            }
            else
            {
                if (false == PlayerPrefsManager.Instance.HasKey(strKey))
                {
                    SetValue(strDefaultValue);
                    return;
                }

                // Unlike the other branches, this assigns the field directly, so a value read from
                // PlayerPrefs is not marked dirty or written back.
                m_strValue = PlayerPrefsManager.Instance.GetString(strKey);
            }
        }

        public static PlayerPrefsString Create(string strKey, string strDefaultValue)
        {
            PlayerPrefsString pc = new PlayerPrefsString(strKey, strDefaultValue);
            PlayerPrefsManager.Instance.AddPlayerPrefsContainer(pc);

            return pc;
        }

        public void SetValue(string strValue)
        {
            m_strValue = strValue;

            SaveToPlayerPrefs();
        }

        public string Value
        {
            get { return m_strValue; }
        }

        public override void SetPlayerPrefsValue()
        {
            if (!IsDirty)
            {
                return;
            }

            SharedData.Instance.SetLocalData(m_strKey, Value);
            PlayerPrefsManager.Instance.SetString(m_strKey, Value);

            ResetDirty();
        }
    }

    public class PlayerPrefsLong : PlayerPrefsContainer
    {
        long m_lValue;

        private PlayerPrefsLong(string strKey, long lDefaultValue)
        {
            m_strKey = strKey;

            if (SharedData.Instance.isCloudLoad == true)
            {
                if (SharedData.Instance.GetLocalDataKey(strKey) != null)
                {
                    SetValue(Convert.ToInt64(SharedData.Instance.GetLocalDataKey(strKey)));
                }
                else
                {
                    SetValue(lDefaultValue);
                }
            }
            else
            {
                if (false == PlayerPrefsManager.Instance.HasKey(strKey))
                {
                    SetValue(lDefaultValue);
                    return;
                }

                // The stored decimal text is parsed with long.Parse, which throws on anything
                // else.
                SetValue(long.Parse(PlayerPrefsManager.Instance.GetString(strKey)));
            }
        }

        public static PlayerPrefsLong Create(string strKey, long lDefaultValue)
        {
            PlayerPrefsLong pc = new PlayerPrefsLong(strKey, lDefaultValue);
            PlayerPrefsManager.Instance.AddPlayerPrefsContainer(pc);

            return pc;
        }

        public void SetValue(long lValue)
        {
            m_lValue = lValue;

            SaveToPlayerPrefs();
        }

        public long Value
        {
            get { return m_lValue; }
        }

        public override void SetPlayerPrefsValue()
        {
            if (!IsDirty)
            {
                return;
            }

            SharedData.Instance.SetLocalData(m_strKey, Value);
            // Saved as decimal text, matching the parse in the constructor.
            PlayerPrefsManager.Instance.SetString(m_strKey, Value.ToString());

            ResetDirty();
        }
    }

    public class PlayerPrefsDateTime : PlayerPrefsContainer
    {
        System.DateTime m_dtValue;

        private PlayerPrefsDateTime(string strKey, System.DateTime dtDefaultValue)
        {
            m_strKey = strKey;

            if (SharedData.Instance.isCloudLoad == true)
			{
                if (SharedData.Instance.GetLocalDataKey(strKey) != null)
                {
                    SetValue(System.Convert.ToDateTime(SharedData.Instance.GetLocalDataKey(strKey)));
                }
                else
                {
                    SetValue(dtDefaultValue);
                }
            }
            else
			{
	            if (false == PlayerPrefsManager.Instance.HasKey(strKey))
	            {
	                SetValue(dtDefaultValue);
	                return;
	            }
	            string strDateBinaryValue = PlayerPrefsManager.Instance.GetString(strKey);
	            // PlayerPrefs holds the DateTime as the decimal text of ToBinary, which is read
	            // back with FromBinary. It is assigned directly, so it is not marked dirty.
	            m_dtValue = System.DateTime.FromBinary(System.Convert.ToInt64(strDateBinaryValue));
			}
        }

        public static PlayerPrefsDateTime Create(string strKey, System.DateTime dtDefaultValue)
        {
            PlayerPrefsDateTime pc = new PlayerPrefsDateTime(strKey, dtDefaultValue);
            PlayerPrefsManager.Instance.AddPlayerPrefsContainer(pc);

            return pc;
        }

        public void SetValue(System.DateTime dtValue)
        {
            m_dtValue = dtValue;

            SaveToPlayerPrefs();
        }

        public System.DateTime Value
        {
            get { return m_dtValue; }
        }

        public override void SetPlayerPrefsValue()
        {
            if (!IsDirty)
            {
                return;
            }

            string strDateBinaryValue = Value.ToBinary().ToString();
            // SharedData receives the DateTime itself rather than the binary text, and the cloud
            // branch reads it back with Convert.ToDateTime.
            SharedData.Instance.SetLocalData(m_strKey, Value);
            PlayerPrefsManager.Instance.SetString(m_strKey, strDateBinaryValue);

            ResetDirty();
        }
    }
}
