/*
 * Holds at most one character model taken from ResourceManager. SetModel and OnPreDisabled both
 * release it through Clear before anything else happens.
 */
using System;
using UnityEngine;

using tangent;
using tangent.gamelib;
using tangent.callerel.data;
using tangent.callerel.resource;

namespace tangent.callerel.ui.lobby.character_setting
{
    public class UICharacterDisplay : MonoBehaviour, INeedOnPreDisabled
    {
        static Vector3 MODEL_DEFAULT_LOCAL_SCALE = new Vector3(2f, 2f, 2f);

        // idle animation related
        static System.Random animationRandom = new System.Random();

        // variables
        GameObject                  m_characterModelCurrent = null;
        
        public void SetModel(int _idCharacter, int _idCostume)
        {
            Clear();
        }

        public void OnPreDisabled()
        {
            Clear();
        }

        public void Clear()
        {
            // Releases and nulls the model, so repeated calls do nothing.
            if (m_characterModelCurrent != null)
            {
                ResourceManager.Instance.ReleaseCharacterModel(this, m_characterModelCurrent);
                m_characterModelCurrent = null;
            }
        }
    } // class
} // namespace
