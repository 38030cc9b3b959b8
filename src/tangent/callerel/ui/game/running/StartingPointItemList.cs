/*
 * Builds and runs the strip of starting-point item buttons. SetData creates one StartingPointItem
 * for each item in the inventory's starting-point list, all with the shared positions and timings.
 * On the start-running event, Play waits a frame, turns off the grid layout, waits again, then
 * tells each child to Show. Pause and resume events are passed to every child, and Reset removes
 * all of them.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib;
using tangent.callerel.item;

namespace tangent.callerel.ui.game.running
{
    public class StartingPointItemList : MonoBehaviour
    {
        public Transform i_tfmGrid;
        public GameObject i_objItem;

        public float i_fLeft_X;
        public float i_fRight_X;
        public float i_fMoveTime = 0.5f;
        public float i_fWaitTime = 5f;

        private void Awake()
        {
            GameUIManager.OnStartRunning += OnStartRunning;
            GameUIManager.OnPauseRunning += OnPauseRunning;
            GameUIManager.OnResumeRunning += OnResumeRunning;
        }

        private void OnDestroy()
        {
            GameUIManager.OnStartRunning -= OnStartRunning;
            GameUIManager.OnPauseRunning -= OnPauseRunning;
            GameUIManager.OnResumeRunning -= OnResumeRunning;
        }

        public void Reset ()
        {
            i_tfmGrid.RemoveAllChild();
        }

        public void SetData ()
        {
            // The layout stays on while children are created so the grid places them. Play turns
            // it off later, before the tweens move the children.
            i_tfmGrid.GetComponent<GridLayoutGroup>().enabled = true;

            Item[] objStartingPointItemList = Inventory.Instance.GetStartingPointItemList();

            if (objStartingPointItemList == null)
            {
                return;
            }

            foreach(Item objItem in objStartingPointItemList)
            {
                GameObject objNew = GameObjectTool.CreateAndAttach (i_objItem, i_tfmGrid, true);
                objNew.GetComponent<StartingPointItem>().Init(objItem, i_fLeft_X, i_fRight_X, i_fMoveTime, i_fWaitTime);
            }
        }

        public void OnStartRunning ()
        {
            Show();
        }

        public void OnPauseRunning ()
        {
            int nCount = i_tfmGrid.childCount;
            for(int i = 0 ; i < nCount ; ++i)
            {
                // Every grid child is expected to hold a StartingPointItem, since SetData creates
                // each one from i_objItem.
                i_tfmGrid.GetChild(i).GetComponent<StartingPointItem>().Pause();
            }
        }

        public void OnResumeRunning ()
        {
            int nCount = i_tfmGrid.childCount;
            for(int i = 0 ; i < nCount ; ++i)
            {
                i_tfmGrid.GetChild(i).GetComponent<StartingPointItem>().Resume();
            }
        }

        private void Show ()
        {
            StartCoroutine(Play());
        }

        private System.Collections.IEnumerator Play ()
        {
            // This frame lets the grid lay out the children created in SetData before the layout
            // is switched off.
            yield return null;

            i_tfmGrid.GetComponent<GridLayoutGroup>().enabled = false;

            yield return null;

            int nCount = i_tfmGrid.childCount;
            for(int i = 0 ; i < nCount ; ++i)
            {
                i_tfmGrid.GetChild(i).GetComponent<StartingPointItem>().Show();
            }
        }
    }
}
