/*
 * Builds the country list once: Init uses m_bInit so only its first call runs SetData, which
 * clears the panel and adds one CountryItem per entry of CountryDataManager's array.
 */
using UnityEngine;
using tangent.callerel.data;

namespace tangent.callerel.ui.popup
{
    public class CountryList : MonoBehaviour
    {
        public VScrollPanelManager i_objCountryListPanel;
        public GameObject i_objCountryItem;

        private bool m_bInit;

        public void Init()
        {
            if (!m_bInit)
            {
                m_bInit = true;
                SetData();
            }
        }

        private void SetData()
        {
            i_objCountryListPanel.RemoveAll();

            bool bWhite = false;

            foreach (CountryData data in CountryDataManager.Instance.CountryDataArray)
            {
                GameObject bodyObject = GameObject.Instantiate(i_objCountryItem);
                i_objCountryListPanel.AddItem(bodyObject);

                bodyObject.GetComponent<CountryItem>().SetData(data, bWhite);

                // The flag flips after each row, so with the false start rows 0, 2 and 4 get the
                // tint and rows 1 and 3 are white.
                bWhite = !bWhite;
            }
        }
    }
}
