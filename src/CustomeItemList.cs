/*
 * Gathers costume items from its children and can force one item's toggle on by costume ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomeItemList : MonoBehaviour 
{
    List<CostumeItem> m_listItem = null;
    int m_nSelectedCharacterID;

    public void Init()
    {
        CostumeItem[] items = GetComponentsInChildren<CostumeItem>();
        foreach(CostumeItem item in items)
        {
        }

    }

    /// <summary>
    /// Turns on the first item whose CostumeID matches and stops there; with no match, nothing
    /// changes.
    /// </summary>
    public void SelectCostumeForce(int nCostumeID)
    {
        foreach (var item in m_listItem)
        {
            if(item.Data.CostumeID == nCostumeID)
            {
                item.i_objToggle.isOn = true;
                return;
            }
        }
    }

}
