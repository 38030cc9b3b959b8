/*
 * Creates one EventProductItem for each event set product under a holder transform that the tab
 * supplies. It also owns the static register time, kept through PlayerPrefsDateTime under a fixed
 * key with the current UTC time passed as the default. SetData sets this time before creating any
 * item, so every item's countdown can read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.ui.lobby;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.store
{
    public class EventProductList : MonoBehaviour
    {
        public GameObject i_objSource_EventProductItem;

        /// <summary>
        /// Static, so every EventProductItem reads this one value through
        /// EventProductRegisterDateTime.
        /// </summary>
        private static PlayerPrefsDateTime m_ppdtEventProductRegisterDateTime;

        public static DateTime EventProductRegisterDateTime {
            get
            {
                return m_ppdtEventProductRegisterDateTime.Value;
            }
        }

        private Transform m_tfmHolder;

        public void SetData(Transform tfmHolder)
        {
            m_tfmHolder = tfmHolder;

            m_ppdtEventProductRegisterDateTime = PlayerPrefsDateTime.Create("EventProductRegisterDatetime", DateTime.UtcNow);
            TLog.Log("event register date :" + m_ppdtEventProductRegisterDateTime.Value);
            SetProductData[] arrayEventProductGroup = ProductDataManager.Instance.GetEventProductList();

            foreach (SetProductData objEventProductGroup in arrayEventProductGroup)
            {
                AddItem().GetComponent<EventProductItem>().SetData(objEventProductGroup);
            }
        }

        /// <summary>
        /// Repeats SetData's loop without setting the holder or the register time, so it relies on
        /// an earlier SetData.
        /// </summary>
        IEnumerator SetEventProducts()
        {
            SetProductData[] arrayEventProductGroup = ProductDataManager.Instance.GetEventProductList();

            foreach (SetProductData objEventProductGroup in arrayEventProductGroup)
            {
                AddItem().GetComponent<EventProductItem>().SetData(objEventProductGroup);
            }

            yield return null;
        }

        GameObject AddItem()
        {
            return GameObjectTool.CreateAndAttach(i_objSource_EventProductItem, m_tfmHolder, true);
        }

    }

}
