/*
 * Fills its own transform with one WingToggleItem per vehicle data record and keeps them in a
 * list. SelectWingForce can then turn on the toggle matching a given ID.
 */
using System.Collections.Generic;
using UnityEngine;

using tangent;
using tangent.gamelib;
using tangent.callerel.data;

namespace tangent.callerel.ui.lobby.character_setting
{
    public class WingList : MonoBehaviour
    {
        public GameObject                   i_objWingToggleItem = null;

        private List<WingToggleItem>        m_listItem = new List<WingToggleItem>();
        int                                 m_nSelectedWingID = 0;

        /// <summary>
        /// Removes existing children and their entries first, so calling Init again keeps only the
        /// new toggles.
        /// </summary>
        public void Init()
        {
            Transform rtWingList = base.transform;
            GameObjectTool.RemoveAllChild(rtWingList);
            m_listItem.Clear();

            foreach (var wingData in VehicleDataManager.Instance.GetVehicleDataList())
            {
                var objWing = GameObject.Instantiate(i_objWingToggleItem);
                var wingItem = objWing.GetComponent<WingToggleItem>();

                wingItem.SetData(wingData);

                objWing.SetActive(true);
                // SetParent keeps world values, so scale and position are reset to local defaults
                // afterwards.
                objWing.transform.SetParent(rtWingList);
                objWing.transform.localScale = Vector3.one;
                objWing.transform.localPosition = Vector3.zero;

                m_listItem.Add(wingItem);
            }
        }

        public void SelectWingForce(int nWingID)
        {
            // Find returns the first toggle with that ID, or null. With no match, a warning is
            // logged and nothing is selected.
            var item = m_listItem.Find(wingItem => wingItem.Data.ID == nWingID);

            if (item == null)
            {
                TLog.LogWarning("SelectWingForce failed");
                return;
            }

            item.Select(true);
        }
    } // class
} // namespace
