/*
 * A MonoBehaviour that wires two buttons to GameCenterManager's achievement and leaderboard
 * screens and shows or hides their container. Init shows the Google object, hides the iOS one and
 * starts with the buttons hidden. OnClick_GameCenterMenu then flips their visibility.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib.localization;

using tangent.callerel.resource;

namespace tangent.callerel.data
{
    public class GaneCenterMenu : MonoBehaviour
    {
        public GameObject i_buttonPackage;
        public Button i_btnAchievement;
        public Button i_btnLeaderboard;

        public GameObject i_objGoogle;
        public GameObject i_objiOS;

        private bool m_bDisplayButtons;
        private bool m_bInit = false;


        private void Awake()
        {
            Debug.Log("GameCenterMenu_Awake============");
            // The m_bInit guard is never set, so Init runs on every Awake.
            if (m_bInit == false)
            {
                Init();
            }
        }

        void Init()
        {
            Debug.Log("GameCenterMenu_Init============");

            // 기본 표시 기기
            i_objGoogle.SetActive(true);
            i_objiOS.SetActive(false);

            m_bDisplayButtons = false;
            
            // The lambdas call GameCenterManager.Instance at click time, not when the listener is
            // added.
            i_btnAchievement.onClick.AddListener(() => {
                GameCenterManager.Instance.ShowAchievementUI();
            });

            i_btnLeaderboard.onClick.AddListener(() => {
                GameCenterManager.Instance.ShowLeaderboardUI();
            });
            
            i_buttonPackage.SetActive(m_bDisplayButtons);
        }

        public void OnClick_GameCenterMenu()
        {
            Debug.Log("GameCenterMenu_OnClick_GameCenterMenu============");

            // Since Init starts the buttons hidden, the first click shows them and the second
            // hides them.
            m_bDisplayButtons = !m_bDisplayButtons;
            i_buttonPackage.SetActive(m_bDisplayButtons);
        }
    }
}
