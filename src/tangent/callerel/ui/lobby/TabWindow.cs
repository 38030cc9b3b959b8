/*
 * A single tab page that switches itself, its tab button and a list of companion objects together.
 * TabManager opens one page and closes the others.
 */
using UnityEngine;
using System.Collections.Generic;

namespace tangent.callerel.ui.lobby
{
    /// <summary>
    /// 탭 윈도우 (낱개)
    /// </summary>
    public class TabWindow : MonoBehaviour
    {
        // --- Unity Property ---
        public TabButton i_objTabButton;
        public List<GameObject> i_listEnableTogetherObject;

        // --- Members ---
        protected bool m_bInit;
        protected bool m_bOpen;

        /// <summary>
        /// 해당 탭을 엽니다.
        /// </summary>
        public void Open()
        {
            // The button is made non-interactable while its page is open, so the open tab cannot
            // be clicked again; Close restores it.
            i_objTabButton.Disable();
            this.gameObject.SetActive( true );

            foreach ( GameObject objFor in i_listEnableTogetherObject )
            {
                objFor.SetActive( true );
            }

            m_bOpen = true;
            // OnOpen runs last, after the page and its companions are active, so subclasses can
            // reach them.
            OnOpen();
        }
        protected virtual void OnOpen()
        {

        }

        // --- Method ---
        protected GameObject FindEnableTogetherObjectByComponentType( System.Type typeComponent )
        {
            // Returns the first companion that carries the component, or null if none does.
            foreach ( GameObject objFor in i_listEnableTogetherObject )
            {
                if ( null != objFor.GetComponent( typeComponent ) )
                {
                    return objFor;
                }
            }
            return null;
        }

        /// <summary>
        /// 해당 탭을 닫습니다.
        /// </summary>
        public virtual void Close()
        {
            m_bOpen = false;

            foreach ( GameObject objFor in i_listEnableTogetherObject )
            {
                objFor.SetActive( false );
            }

            this.gameObject.SetActive( false );
            i_objTabButton.Enable();
        }
    }
}
