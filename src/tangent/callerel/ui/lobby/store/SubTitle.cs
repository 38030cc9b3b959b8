/*
 * Holds one label and sets its text to the given string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.store
{
    public class SubTitle : MonoBehaviour
    {
        public Text i_txtTitle;

        public void SetTitle(string strTitle)
        {
            this.i_txtTitle.text = strTitle;
        }
    }
}
