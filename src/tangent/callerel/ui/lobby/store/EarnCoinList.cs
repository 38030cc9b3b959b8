/*
 * Creates one EarnCoinItem row under the given holder for each entry in EarnCoinManager's data
 * array. Each call adds rows and does not clear the holder.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib;
using tangent.callerel.data;

namespace tangent.callerel.ui.lobby.store
{
    public class EarnCoinList : MonoBehaviour
    {
        public GameObject i_objItemSource;

        public void SetData( Transform tfmHolder )
        {
            foreach ( EarnCoinData objEarnCoinData in EarnCoinManager.Instance.EarnCoinDataArray )
            {
                EarnCoinItem objItem = GameObjectTool.CreateAndAttach( i_objItemSource , tfmHolder , true ).GetComponent<EarnCoinItem>();
                objItem.SetData( objEarnCoinData );
            }
        }
    }
}
