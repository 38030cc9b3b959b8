using UnityEngine;
using UnityEngine.UI;
using tangent.callerel.data;

public class CostumeItem : MonoBehaviour 
{
    public Toggle   i_objToggle;
    private int i_nIndex = 0;

    private CostumeData m_objCharacterData = null;

    public CostumeData Data
    {
        get { return m_objCharacterData; }
    }
    

    public void SetData(CostumeData objCharacterData)
    {
        m_objCharacterData = objCharacterData;
        // The toggle is on only for the costume currently set in MyInfo.
        i_objToggle.isOn = Data.CostumeID == MyInfo.Instance.CurrentCostumeID;
    }
}
