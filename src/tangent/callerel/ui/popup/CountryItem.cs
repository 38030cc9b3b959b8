/*
 * Fills one row of the country list: SetData keeps the country, shows the flag that FlagSprite
 * returns for its code, writes the name and tints the background, while OnClick only logs the
 * stored name.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.callerel.data;
using tangent.callerel.ui.sprite;

namespace tangent.callerel.ui.popup
{
    public class CountryItem : MonoBehaviour
    {
        public Image i_imgFlag;

        public Text i_txtCountryName;
        
        public Image i_imgBackground;

        private CountryData m_objCountryData;

        public void SetData(CountryData objCountryData, bool bWhite)
        {
            m_objCountryData = objCountryData;

            string strCountryName = objCountryData.Name;
            string strCountryCode = objCountryData.Code;
            Sprite objFlag = FlagSprite.Instance.GetFlag(strCountryCode);

            i_imgFlag.sprite = objFlag;
            i_txtCountryName.text = strCountryName;

            // bWhite true gives plain white and false a light cyan tint, so calls with alternating
            // flags give striped rows.
            i_imgBackground.color = bWhite ? new Color32(255, 255, 255, 255) : new Color32(186, 244, 244, 255);
        }

        public void OnClick()
        {
            Debug.Log(m_objCountryData.Name);
        }
    }
}
