/*
 * Keeps a horizontal row of items and treats the one nearest the holder's scroll position as
 * selected. Each scroll movement rescales the items and lifts them according to their distance
 * from the centre. When a drag ends, the nearest item becomes the selection and a coroutine slides
 * the holder until that item is centred. AddItem and RemoveAll keep m_nItemCount and the holder
 * width in step with the grid's children. Calculate_Holder_X maps an index to the holder X that
 * centres it, and both the selection and the snapping depend on that mapping.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HScrollPanelManager_CenterSelect : MonoBehaviour
{
	public delegate void ON_CHANGE_SELECTED(int nSelectedIndex);
	public event ON_CHANGE_SELECTED OnChangeSelectedEventHandler;

	public delegate void ON_SCROLL_BEGIN();
	public event ON_SCROLL_BEGIN OnScrollBeginEventHandler;

	public delegate void ON_SCROLL_END();
	public event ON_SCROLL_END OnScrollEndEventHandler;


	//////////////
	//Public 변수

    public RectTransform    i_rtfmClip;
    /// <summary>
    /// Its decelerationRate is zeroed while the snap runs and set back to 1 afterwards.
    /// </summary>
    public ScrollRect       i_objScrollRect;			//스크롤되는 객체(UI Mask)를 가진 ScrollRect 객체
	public RectTransform	i_rtfmItemHolder;			//스크롤되는 객체(UI Mask)

	/// <summary>
	/// Its cellSize.x is the spacing between items, used for both the holder width and the
	/// index-to-position mapping.
	/// </summary>
	public GridLayoutGroup	i_objGrid;				//정렬에 사용하는 Grid 객체

	/// <summary>
	/// The largest Y offset, given to the item sitting exactly at the centre; it falls to zero at
	/// 200 units away.
	/// </summary>
	public float i_fDelta_Y_Selected;


	//////////////
	//Private 변수

	private int				m_nItemCount = 0;			//아이템 배치 개수. (한줄로 배치된다고 가정)
	private int				m_nSelectedItem = 0;		//중앙 인덱스(기준으로 좌우 배치)


	void Start()
	{
	}

	//선택된(가운데) 아이템이 바뀜
	void OnChangeSelected(int nIndex, bool forceDispatchEvent)
	{
		// The force flag lets SelectItemForce re-announce an index that is already selected.
		if((forceDispatchEvent == true) || (m_nSelectedItem != nIndex))
		{
			m_nSelectedItem = nIndex;

			if(OnChangeSelectedEventHandler != null)
			{
				OnChangeSelectedEventHandler(m_nSelectedItem);
			}
		}
	}


	//Scroll이 Move될 때 마다 호출.
	public void OnScrollRectMoved(Vector2 vtMove)
	{
		ResizeAllItem();
	}

	//터치가 종료됨.
	public void OnScrollEnd()
	{
		// Must be set before the coroutine starts, because its loop runs only while this flag
		// stays true.
		bAutoAdjustPosition = true;

		//선택된 인덱스 받아오기.
		int nNewSelectedIndex = ResizeAllItem();

		if(nNewSelectedIndex != m_nSelectedItem)
		{
			OnChangeSelected(nNewSelectedIndex, false);
		}

		StartCoroutine(this.AutoAdjustPosition());
	}

	public void OnScrollBegin()
	{
		// Clearing the flag ends a running snap on its next frame, which then still restores
		// deceleration and raises the scroll-end event.
		bAutoAdjustPosition = false;

		if(OnScrollBeginEventHandler != null)
		{
			OnScrollBeginEventHandler();
		}
	}

	bool bAutoAdjustPosition = false;
	IEnumerator AutoAdjustPosition()
	{
		{
			// A decelerationRate of 0 stops the ScrollRect's inertia, so it does not keep moving
			// the holder while this loop sets its position.
			i_objScrollRect.decelerationRate = 0;
			yield return null;

			RectTransform rtfmTarget = i_rtfmItemHolder;

			float fTargetX = Calculate_Holder_X(m_nSelectedItem);
			float fTargetY = rtfmTarget.anchoredPosition.y;
			// Each frame's step starts at a tenth of the gap and shrinks by 0.9 per frame, but
			// never below 1 unit. For a 100-unit gap the steps are 10, 9, 8.1 and so on, which
			// alone would never quite close the gap; the 1-unit floor makes it cross the target.
			float fDeltaX = Mathf.Abs(rtfmTarget.anchoredPosition.x - fTargetX) * 0.1f;
			float fDirection = (rtfmTarget.anchoredPosition.x <= fTargetX) ? 1 : -1;

			while(bAutoAdjustPosition)
			{
				float fCurrentX = rtfmTarget.anchoredPosition.x + (fDeltaX * fDirection);
				// On overshoot, the position snaps to the target and the loop ends. With zero gap
				// the first step is 0, so the snap happens on the second frame.
				if(
					((fDirection > 0) && (fCurrentX > fTargetX))
					|| ((fDirection < 0) && (fCurrentX < fTargetX))
				)
				{
					fCurrentX = fTargetX;
					bAutoAdjustPosition = false;
				}

				rtfmTarget.anchoredPosition = new Vector2(fCurrentX, fTargetY);

				fDeltaX = Mathf.Max(fDeltaX * 0.9f, 1);

				yield return null;
			}

            i_objScrollRect.decelerationRate = 1;
            if (OnScrollEndEventHandler != null)
            {
                OnScrollEndEventHandler();
            }
        }
	}

	/// <summary>
	/// Clear All Items
	/// </summary>
	public void RemoveAll()
	{
		Transform transHolder = i_objGrid.transform;

		//Holder 비움
		int nAllItemCount = transHolder.childCount;
		// Children are removed from the last index down. Detaching each one first takes it out of
		// the grid at once, before it is destroyed.
		while(nAllItemCount > 0)
		{
			nAllItemCount--;
			Transform trItem = transHolder.GetChild(nAllItemCount);
			trItem.SetParent(null);
			DestroyImmediate(trItem.gameObject);
		}
		
		m_nItemCount = 0;

		// With zero items the width becomes the clip width minus one cell.
		AdjustHolderRectSize();

		bAutoAdjustPosition = false;
	}

	//객체를 홀더 끝에 추가한다.
	public void AddItem(GameObject objItem)
	{
		//객체 설정.(홀더에 추가)
		Transform tr = objItem.transform;
		tr.SetParent(i_objGrid.transform);
		objItem.SetActive(true);
		
		tr.localScale = Vector3.one;
		// Resets the transform after reparenting so that only the grid decides the item's layout.
		tr.localPosition = Vector3.zero;

		m_nItemCount++;

		AdjustHolderRectSize();
		
		// Applies the distance-based scale to the new item right away. The current selection is
		// left unchanged.
		ResizeAllItem();
	}

	//아이템 개수에 맞게 Width를 조정한다.
	private void AdjustHolderRectSize()
	{
		RectTransform rsTr = i_rtfmItemHolder;

		// The row gets one cell of width per extra item on top of the clip width. For example, a
		// 600 clip with 100 cells and 5 items gives 1000.
		float width = i_rtfmClip.sizeDelta.x + i_objGrid.cellSize.x * (m_nItemCount - 1);
		rsTr.sizeDelta = new Vector2(width, rsTr.sizeDelta.y);
	}

	//강제로 선택된 인덱스를 변경.
	public void SelectItemForce(int nIndex)
	{
		RectTransform rsTr = i_rtfmItemHolder;
		// Jumps straight to the position without the sliding animation, then always raises the
		// selection event.
		rsTr.anchoredPosition = new Vector2(Calculate_Holder_X(nIndex), rsTr.anchoredPosition.y);

		OnChangeSelected(nIndex, true);

		ResizeAllItem();
	}

	private const float MIN_CHARACTER_SCALE						= 0.7f;
	private const float THRESHOLD_DISTANCE_MIN_CHARACTER_SCALE	= 200.0f;

	//모든 아이템 사이즈 조정.
	private int ResizeAllItem()
	{
		float fMinValue = float.MaxValue;
		int nCenterItemIndex = 0;
		float fMaxScale = 0;

		// Each child must carry a CenterSelectItem. Positions come from m_nItemCount, so it has to
		// match the child count.
		for(int i=0; i<i_objGrid.transform.childCount; i++)
		{
			CenterSelectItem objItem = i_objGrid.transform.GetChild(i).GetComponent<CenterSelectItem>();

			//위치를 얻어옴.
			float fItemPosition = Calculate_Holder_X(i);
			float fHolderPosition = i_rtfmItemHolder.anchoredPosition.x;
			float fDistance = Mathf.Abs(fItemPosition - fHolderPosition);

			// The strict comparison means a tie goes to the lower index. With no children, the
			// method returns 0.
			if(fDistance < fMinValue)
			{
				nCenterItemIndex = i;
				fMinValue = fDistance;
			}

			if(fDistance > THRESHOLD_DISTANCE_MIN_CHARACTER_SCALE)
			{
				fDistance = THRESHOLD_DISTANCE_MIN_CHARACTER_SCALE;
			}
			fDistance = THRESHOLD_DISTANCE_MIN_CHARACTER_SCALE - fDistance;

			// Distance is clamped to 200 units and then mapped linearly onto a scale from 0.7 to
			// 1. Distances of 0, 100 and 200 or more give 1.0, 0.85 and 0.7.
			float distanceRate = ((fDistance / THRESHOLD_DISTANCE_MIN_CHARACTER_SCALE) * (1f - MIN_CHARACTER_SCALE)) + MIN_CHARACTER_SCALE;

			objItem.SetScale(distanceRate);

			// Maps the scale back onto 0 to 1, so an item 100 units away is lifted by half of
			// i_fDelta_Y_Selected.
			float yRate = (distanceRate - MIN_CHARACTER_SCALE) / (1f - MIN_CHARACTER_SCALE);
			float deltaY = yRate * i_fDelta_Y_Selected;

			objItem.AdjustPositionY(deltaY);

			if(fMaxScale < distanceRate)
			{
				fMaxScale = distanceRate;
			}
		}

		return nCenterItemIndex;
	}

	//인덱스에 따른 Holder 오브젝트 위치 계산.
	private float Calculate_Holder_X(int nSelectedIndex)
	{
		float res_position = 0f;
		
		//받아온 index로 최종 결과 계산
		//( grid size x 받아온 index ) + 중앙 grid 위치
		res_position = (-1f * nSelectedIndex * i_objGrid.cellSize.x ) + ((m_nItemCount - 1) * i_objGrid.cellSize.x / 2f);
		
		return res_position;
	}
}
