/*
 * Holds sub-achievement sprites and returns one by index through a first-wins Instance.
 */
using UnityEngine;

namespace tangent.callerel.ui.sprite
{
    public class UISprite : MonoBehaviour
    {
        public Sprite[] i_asprSubAchievement;

        public static UISprite Instance;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        public Sprite GetSubAchievement(int _index)
        {
            // An index at or past the end returns null, so index 3 with three sprites gives null.
            if ( _index < i_asprSubAchievement.Length )
            {
                return i_asprSubAchievement[_index];
            }

            return null;
        }
    }
}
