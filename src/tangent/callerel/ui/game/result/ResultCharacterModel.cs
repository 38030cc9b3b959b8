/*
 * On enable, signals that UI character models are in use, acquires the model for the current
 * character and costume, parents it here and plays "idle6". OnPreClose releases the model and
 * signals the end, so start and end dispatches pair across enable and close.
 */
using UnityEngine;

using tangent.gamelib;
using tangent.callerel.resource;
using tangent.callerel.data;

namespace tangent.callerel.ui.game.result
{
	public class ResultCharacterModel : MonoBehaviour
	{
		private GameObject				m_characterModel = null;

		void OnEnable()
		{
			OnShowTweenComplete();
		}

		public void OnShowTweenComplete()
		{
			ResourceManager.Instance.DispatchUIStartUsingCharacterModelsEvent();
			m_characterModel = ResourceManager.Instance.AcquireUICharacterModel( this
																			, MyInfo.Instance.CurrentCharacterID
																			, MyInfo.Instance.CurrentCostumeID );
			// With false, the model keeps its local position, rotation and scale, so it sits
			// relative to this object instead of keeping its world placement.
			m_characterModel.transform.SetParent( transform, false );
			m_characterModel.SetActive( true );
			m_characterModel.GetComponent<Animator>().Play( "idle6" );
		}

		public void OnPreClose()
		{
			// After a release the field is null, so a second OnPreClose only dispatches the end
			// event.
			if( null != m_characterModel )
			{
				ResourceManager.Instance.ReleaseCharacterModel( this, m_characterModel );
				m_characterModel = null;
			}

			ResourceManager.Instance.DispatchUIEndUsingCharacterModelsEvent();
		}
	}
}
