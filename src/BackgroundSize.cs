/*
 * Fits lobby UI to the screen's aspect once, in Awake. Below a width/height ratio of 0.6 it
 * enlarges the background and makes the canvas scaler match width; otherwise it matches height.
 * Below 0.5 it also moves the top element down by 50 units.
 */
using tangent.callerel;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundSize : MonoBehaviour
{
	public RectTransform m_bgT;
	public CanvasScaler  m_cavasScaler;
	public RectTransform m_topPos;
	
	bool isHeightChk;
	
	void Awake()
	{
		float ratio = (float)Screen.width/(float)Screen.height;
		
		// For example, 1080x2340 gives about 0.46 and 1080x1920 gives 0.5625, so both set this to
		// true; 1536x2048 gives 0.75, so false.
		isHeightChk = ratio < 0.6f ? true : false;
		
		SetBackgroundSize();
		SetCanvasScale();
		SetLobbyTopPosition();
	}

	void SetBackgroundSize()
	{
		if (m_bgT == null)
			return;

		if (isHeightChk)
			m_bgT.sizeDelta = new Vector2(1325, 2346);
		else
			m_bgT.sizeDelta = new Vector2(960, 1710);			
	}

	void SetCanvasScale()
	{
		if (m_cavasScaler == null)
			return;

		// A matchWidthOrHeight of 0 scales by width and 1 scales by height.
		if (isHeightChk)
			m_cavasScaler.matchWidthOrHeight = 0;	
		else
			m_cavasScaler.matchWidthOrHeight = 1;			
	}

	void SetLobbyTopPosition()
	{
		if (m_topPos == null)
			return;

		// This check uses its own stricter 0.5 cut. 1080x2340 (0.46) moves the top down by 50;
		// 1080x1920 (0.5625) does not.
		if (((float)Screen.width/(float)Screen.height) < 0.5f)
			m_topPos.anchoredPosition = new Vector2(m_topPos.anchoredPosition.x, m_topPos.anchoredPosition.y - 50.0f);
		else
			m_topPos.anchoredPosition = new Vector2(m_topPos.anchoredPosition.x, m_topPos.anchoredPosition.y);
	}
}
