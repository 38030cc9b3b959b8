/*
 * Holds the icon label and count label of one package slot, which EventProductItem fills or hides.
 */
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.item;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.store
{
    public class EventProductPackageItem : MonoBehaviour
    {
        public Image i_imgIcon;
        public Text i_txtCount;
    }

}
