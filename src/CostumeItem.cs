/*
 * Wraps one costume entry in a toggle list. SetData stores the data and turns the toggle on only
 * when its ID matches the player's current costume.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.callerel.data;

public class CostumeItem : MonoBehaviour 
{
    public Toggle   i_objToggle;
    private int i_nIndex = 0;

    private CostumeData m_objCostumeData = null;

    public CostumeData Data
    {
        get { return m_objCostumeData; }
    }
    

    public void SetData(CostumeData objCostumeData)
    {
        m_objCostumeData = objCostumeData;
        // Data must be non-null here, because its CostumeID is read.
        i_objToggle.isOn = Data.CostumeID == MyInfo.Instance.CurrentCostumeID;
    }
}
