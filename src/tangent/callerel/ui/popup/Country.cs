/*
 * A country-selection popup that pushes itself onto the back-button stack and rebuilds its
 * CountryList on every Open. Close pops and hides, while CloseForce only hides.
 */
using UnityEngine;
using tangent.gamelib.localization;
using UnityEngine.UI;
using tangent.callerel.ui.sprite;

namespace tangent.callerel.ui.popup
{
    public class Country : MonoBehaviour
        , BackButtonHandler.IBackButtonReceiver
    {
        public CountryList i_objCountryList;

        public Image i_imgMyCountryFlag;
        public Text i_txtMyCountryName;

        public void Open()
        {
            Debug.Log("Country_Open==========");
            BackButtonHandler.Instance.Push(this);

            gameObject.SetActive(true);
            // Init runs after activation on every Open, unlike AssetStore, which builds its list
            // once.
            i_objCountryList.Init();
        }

        public void Close()
        {
            BackButtonHandler.Instance.Pop(this);
            CloseForce();
        }

        public void CloseForce()
        {
            gameObject.SetActive(false);
        }

        public void OnClick_BackButton()
        {
            Close();
        }

        public void OnClick_Close()
        {
            Close();
        }
    }
}
