/*
 * Keeps the set of owned characters and, for each one, the costume ids owned, and saves the whole
 * map as one JSON string in the "CharacterList" player pref. The constructor seeds character 0
 * with costume 0 and builds the default JSON from that. It then reads the saved JSON back through
 * AddCostume with saving and events turned off. Later AddCostume and LoseCostume calls rewrite the
 * full JSON each time and raise the static obtain or lose events, and obtains are also reported to
 * UserTaskManager.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace tangent.callerel.item
{
    public class CharacterInventory
    {
        /// <summary>
        /// Created on first Instance access and reset to null by DataClear, so the next access
        /// rebuilds the object and reloads it from the pref.
        /// </summary>
        private static CharacterInventory s_objSingleton = null;

        public static CharacterInventory Instance
        {
            get
            {
                if (s_objSingleton == null)
                {
                    s_objSingleton = new CharacterInventory();
                }

                return s_objSingleton;
            }
        }

        private data.PlayerPrefsString m_ppstrCharacterList;
        /// <summary>
        /// Character id to its owned costume ids; because it is a HashSet, adding a costume id that
        /// is already there leaves the set unchanged.
        /// </summary>
        private Dictionary<int, HashSet<int>> m_characterCostumeList = new Dictionary<int, HashSet<int>>();

        /// <summary>
        /// These events are static, so handlers stay attached across instances until DataClear sets
        /// them to null.
        /// </summary>
        public static event ON_OBTAIN_COSTUME Event_OnObtainCostume;
        public static event ON_LOSE_COSTUME Event_OnLoseCostume;

        public CharacterInventory()
        {
            //default character ?
            AddCostume(0, 0, false, false);

            // Character 0 is added before the pref is created, with bAddNew false so no SetValue
            // runs on the still-null pref. The string built here therefore already holds
            // {"CharacterList":[{"ID":0,"CostumeList":[0]}]}.
            string jsonStr = CreateCharacterListJsonString();
            m_ppstrCharacterList = data.PlayerPrefsString.Create("CharacterList", jsonStr);

            // Loading goes through AddCostume with bAddNew false, so no save, task notice or event
            // fires. Saved entries are merged with character 0, which stays even if the saved
            // string lacks it.
            LoadFromPlayerPrefs();
        }

        /// <summary>
        /// An existing reference to this object keeps working but is no longer the one Instance
        /// returns.
        /// </summary>
        public void DataClear()
        {
            Event_OnObtainCostume = null;
            Event_OnLoseCostume = null;

            s_objSingleton = null;
        }

        public bool HasCharacter(int _idCharacter)
        {
            return m_characterCostumeList.ContainsKey(_idCharacter);
        }

        public bool HasCostume(int _idCharacter, int _idCostume)
        {
            // Checking HasCharacter first keeps the indexer from throwing for an unowned
            // character.
            return HasCharacter(_idCharacter) && m_characterCostumeList[_idCharacter].Contains(_idCostume);
        }

        public int[] GetCharacterIDList()
        {
            // Returns a copy, so callers may change the array; the order follows dictionary
            // enumeration.
            int[] retval = new int[m_characterCostumeList.Keys.Count];
            m_characterCostumeList.Keys.CopyTo(retval, 0);

            return retval;
        }

        public int[] GetCostumeIDList(int _idCharacter)
        {
            // Stays null for an unowned character rather than becoming an empty array.
            int[] retval = null;
            if (HasCharacter(_idCharacter))
            {
               var costumeList = m_characterCostumeList[_idCharacter];
                retval = new int[costumeList.Count];
                costumeList.CopyTo(retval);
            }

            return retval;
        }

        public void AddCostume(int _idCharacter, int _idCostume, bool bAddNew = true, bool bReadd = false)
        {
            // Recorded before the insert so NotifyObtainCostumeCount can tell a new character from
            // a new costume on an owned one.
            bool bExistchar = HasCharacter(_idCharacter);
            if (bExistchar)
                m_characterCostumeList[_idCharacter].Add(_idCostume);
            else
            {
                HashSet<int> hashset = new HashSet<int>();
                hashset.Add(_idCostume);

                m_characterCostumeList[_idCharacter] = hashset;
            }

            // When set, the full map is saved, the task manager is notified and the event is
            // raised, even when the costume was already owned.
            if (bAddNew)
            {
                m_ppstrCharacterList.SetValue(CreateCharacterListJsonString());
                NotifyObtainCostumeCount(bExistchar);
                
                if (Event_OnObtainCostume != null)
                    Event_OnObtainCostume(_idCharacter, _idCostume, bReadd);
            }
        }

        /// <summary>
        /// A costume on an owned character reports 1 through OnObtainCostume. A new character
        /// instead reports the total costume count over all characters through OnObtainCharacter;
        /// for example, owning {0:{0}, 3:{0,2}} and adding character 5 with costume 1 reports 1+2+1
        /// = 4.
        /// </summary>
        private void NotifyObtainCostumeCount(bool bExistchar)
        {
            if(bExistchar)
            {
                data.UserTaskManager.Instance.OnObtainCostume(1);
            }
            else
            {
                int nCount = 0;
                foreach(var i in m_characterCostumeList.Values)
                {
                    nCount += i.Count;
                }

                data.UserTaskManager.Instance.OnObtainCharacter(nCount);
            }
            
        }

        /// <summary>
        /// Throws KeyNotFoundException when the character is not owned. The removal is saved at once.
        /// </summary>
        public void LoseCostume(int nCharacterID, int nCostumeID)
        {
            // Removing the last costume leaves the character key with an empty set, so
            // HasCharacter stays true and the character is saved with an empty CostumeList.
            m_characterCostumeList[nCharacterID].Remove(nCostumeID);
            m_ppstrCharacterList.SetValue(CreateCharacterListJsonString());

            if (Event_OnLoseCostume != null)
                Event_OnLoseCostume(nCharacterID, nCostumeID);
        }

        private void LoadFromPlayerPrefs()
        {
            // JsonMapper maps by property name, so CharacterList, ID and CostumeList must match
            // the names written by CreateCharacterListJsonString.
            CharacterItemListJsonObj jsonCharacterList = JsonMapper.ToObject<CharacterItemListJsonObj>(m_ppstrCharacterList.Value);
            foreach (var i in jsonCharacterList.CharacterList)
            {
                foreach (var j in i.CostumeList)
                {
                    AddCostume(i.ID, j, false, false);
                }
            }
        }

        /// <summary>
        /// bReadd is passed through unchanged from AddCostume.
        /// </summary>
        public delegate void ON_OBTAIN_COSTUME(int nCharacterID, int nCostumeID, bool bReadd);
        public delegate void ON_LOSE_COSTUME(int nCharacterID, int nCostumeID);
        /// <summary>
        /// Serializes the whole map on each call, writing one object per character with its
        /// costumes as an int array.
        /// </summary>
        private string CreateCharacterListJsonString()
        {
            System.Text.StringBuilder stringbuilder = new System.Text.StringBuilder();
            var textwriter = new JsonWriter(stringbuilder);
            textwriter.WriteObjectStart();
            textwriter.WritePropertyName("CharacterList");
            textwriter.WriteArrayStart();

            foreach (var i in m_characterCostumeList.Keys)
            {
                textwriter.WriteObjectStart();
                textwriter.WritePropertyName("ID");
                textwriter.Write(i);
                textwriter.WritePropertyName("CostumeList");
                textwriter.WriteArrayStart();
                foreach (var j in m_characterCostumeList[i])
                {
                    textwriter.Write(j);
                }
                textwriter.WriteArrayEnd();
                textwriter.WriteObjectEnd();
            }

            textwriter.WriteArrayEnd();
            textwriter.WriteObjectEnd();

            return stringbuilder.ToString();
        }

        /// <summary>
        /// Deserialization target for one character entry in the saved JSON.
        /// </summary>
        public class CharacterItemJsonObj
        {
            public int ID
            {
                get;
                set;
            }
            public List<int> CostumeList
            {
                get;
                set;
            }
        }
        public class CharacterItemListJsonObj
        {
            public List<CharacterItemJsonObj> CharacterList
            {
                get;
                set;
            }
        }
    }
}
