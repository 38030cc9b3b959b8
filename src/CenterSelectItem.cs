/*
 * Scales a controlled RectTransform evenly and shifts it vertically. AdjustPositionY sets y to
 * i_fOriginY plus the delta instead of adding to the current y.
 */
using UnityEngine;

public class CenterSelectItem : MonoBehaviour 
{
    public RectTransform i_rtfmRotController;
    /// <summary>
    /// Nothing in this class assigns this field, so its default of 0 is the base y.
    /// </summary>
    private float        i_fOriginY;
    
    public void SetScale(float fScale)
    {
        Vector3 vecScale = new Vector3(fScale, fScale, fScale);
        i_rtfmRotController.localScale = vecScale;
    }

    void Awake() 
	{
		
	}

	void Start() 
	{
		
	}

    public void AdjustPositionY(float fDeltaY)
    {
        var vecCurPos = i_rtfmRotController.anchoredPosition;
        vecCurPos.y   = i_fOriginY + fDeltaY;

        i_rtfmRotController.anchoredPosition = vecCurPos;
    }
}
