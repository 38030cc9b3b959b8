using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using tangent.callerel.sound;


public class ButtonSound : MonoBehaviour
				, IPointerDownHandler, IPointerClickHandler
{
    Button btn;
    private bool m_bInhibitClickSound;
    void Start()
    {
        btn = GetComponent<Button>();
    }
    public void OnPointerDown( PointerEventData eventData )
    {
        // Records whether the button was inactive or non-interactable when it was pressed.
        m_bInhibitClickSound = ( btn != null && ( !btn.IsActive() || !btn.interactable ) );
    }

    /// <summary>
    /// Plays the button effect on a click, unless the button was inactive or non-interactable
    /// when pressed.
    /// </summary>
    public void OnPointerClick( PointerEventData eventData )
    {
        if ( m_bInhibitClickSound )
            return;
        var e = SoundManager.EFFECT.Button;
        SoundManager.Instance.PlayEffect( e );
    }
}
