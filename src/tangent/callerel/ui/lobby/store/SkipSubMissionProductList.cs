/*
 * Keeps one skip-product row for each mission of MissionManager's current set.
 * CreateSubMissionSkipProductList builds the rows once, sized to the set's mission count at that
 * moment, and then fills them. UpdateSubMissionSkipProductList can be called later to refresh
 * them, and it needs the row list that creation builds.
 */
using System;
using System.Collections.Generic;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.callerel.data;
using tangent.callerel.item;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.callerel.ui.lobby.store
{
    public class SkipSubMissionProductList : MonoBehaviour
    {
        public GameObject i_objSource_ProductItem;

        private Transform m_tfmHolder;

        private List<GameObject> m_listSubMissionSkipItem;

        public int SubMissionSkipItemCount
        {
            get
            {
                // Before creation the list is null, and the count reads as 0.
                if(m_listSubMissionSkipItem == null)
                {
                    return 0;
                }

                return m_listSubMissionSkipItem.Count;
            }
        }

        // 미션 갯수만큼 아이템 만들어 담아둔다.
        public void CreateSubMissionSkipProductList(Transform tfmHolder)
        {
            // 미션 세트에서 미션 개수 파악 및 리스트 만들기
            m_tfmHolder = tfmHolder;

            // 현재 미션셋에서 미션 몇 개 넣을 지
            int nCount = 0;
            MissionSet CurrentMissionSet = MissionManager.Instance.CurrentMissionSet;
            if (CurrentMissionSet != null)
            {
                nCount = CurrentMissionSet.Count;
            }

            // Create Type Count Product Item
            m_listSubMissionSkipItem = new List<GameObject>();
            // With no current set, nCount stays 0, so the list is empty but not null.
            for (int i = 0; i < nCount; ++i)
            {
                GameObject objMissionSkipItem = GameObjectTool.CreateAndAttach(i_objSource_ProductItem, m_tfmHolder, true);
                m_listSubMissionSkipItem.Add(objMissionSkipItem);
            }
            
            UpdateSubMissionSkipProductList();
        }

        public void UpdateSubMissionSkipProductList()
        {
            //item list 뿌리기
            
            // Get Mission List( Mission[] )
            MissionSet CurrentMissionSet = MissionManager.Instance.CurrentMissionSet;
            // If there is no set, every row is hidden rather than removed, so a later update that
            // finds a set can show them again.
            if (CurrentMissionSet == null)
            {
                // 비활성화
                foreach (GameObject objItem in m_listSubMissionSkipItem)
                {
                    objItem.SetActive(false);
                }
                return;
            }

            Mission[] aryMission = CurrentMissionSet.MissionList;

            // 비활성화되어 있는 Product item 에 순서대로 넣어줌.
            int nIndex = 0;
            // Rows pair with missions by position: row i shows MissionList[i], so the set's
            // mission array must be at least as long as the row list.
            foreach (GameObject objMissionSkipItem in m_listSubMissionSkipItem)
            {
                Mission objMission = aryMission[nIndex];

                bool bComplete = objMission.IsComplete;
                // Completed missions hide their row and only open ones get fresh data, so a hidden
                // row keeps whatever it showed before.
                objMissionSkipItem.SetActive(!bComplete);

                if (!objMission.IsComplete)
                {
                    // 리스트의 아이템에 데이터 뿌려줌.
                    objMissionSkipItem.GetComponent<SkipSubMissionProductItem>().SetData(objMission);
                }
                ++nIndex;
            }
        }
    }
}
