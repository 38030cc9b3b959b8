/*
 * A popup that lists the running products, built once into i_tfmItemHolder through
 * RunningProductList on its first Open. Open and Close push and pop it on the back-button stack;
 * the back button and the close button both call Close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib;
using tangent.callerel.data;
using tangent.callerel.resource;
using tangent.callerel.ui.lobby;

namespace tangent.callerel.ui.popup
{
    public class RunningStore : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        // Running item List
        public Transform i_tfmItemHolder;
        public RunningProductList i_objRunningProductList;

        private bool m_bInit;
        private bool m_bOpened;
   
        private void Awake()
        {
            m_bInit = false;
            // Open sets m_bOpened before activating, so the Awake triggered then keeps the popup
            // visible.
            if (!m_bOpened)
                gameObject.SetActive(false);
        }

        public void Open()
        {
            Debug.Log("RunningStore_Open=============");
            BackButtonHandler.Instance.Push(this, false);
            m_bOpened = true;
            gameObject.SetActive(true);

            // Later opens reuse the items built the first time.
            if (!m_bInit)
            {
                SetData();
                m_bInit = true;
            }
        }


        public void Close()
        {
            BackButtonHandler.Instance.Pop(this);
            CloseForce();
        }

        /// <summary>
        /// Hides without popping from the back-button stack; Close does the pop first.
        /// </summary>
        public void CloseForce()
        {
            m_bOpened = false;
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
        
        private void SetData()
        {
            // 기존 아이템 모두 제거
            GameObjectTool.RemoveAllChild(i_tfmItemHolder);

            CreateRunningProductList();
        }

        private void CreateRunningProductList()
        {
            i_objRunningProductList.SetData(i_tfmItemHolder);
        }

    }
}
