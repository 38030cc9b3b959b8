/*
 * Holds flag sprites and finds one by name through a first-wins Instance that persists across
 * scene loads.
 */
using UnityEngine;

namespace tangent.callerel.ui.sprite
{
    public class FlagSprite : MonoBehaviour
    {

        public Sprite[] i_asprFlag;
        public static FlagSprite Instance;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                // Keeps the object across scene loads. Later instances leave Instance unchanged.
                DontDestroyOnLoad(Instance);
            }
        }



        public Sprite GetFlag(string strCode)
        {

            foreach (Sprite spr in i_asprFlag)
            {
                // A linear, case-sensitive match on sprite name: the first match wins, and no
                // match returns null.
                if (spr.name == strCode)
                {

                    return spr;
                }
            }

            return null;
        }


    }
}
