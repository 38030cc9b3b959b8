using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib;

/// <summary>
/// Vertical scroll list: items are stacked in the grid from the top, and the holder grows with
/// them so the ScrollRect can scroll through all of them.
/// </summary>
public class VScrollPanelManager : MonoBehaviour
{
	//////////////
	//Public 변수

	public ScrollRect		i_objScrollRect;			//스크롤되는 객체(UI Mask)를 가진 ScrollRect 객체
	public RectTransform	i_rtfmItemHolder;			//스크롤되는 객체(UI Mask)

	public GridLayoutGroup	i_objGrid;				//정렬에 사용하는 Grid 객체


	//////////////
	//Private 변수

	private int				m_nItemCount = 0;			//아이템 배치 개수. (한줄로 배치된다고 가정)


	/// <summary>
	/// Clear All Items
	/// </summary>
	public void RemoveAll()
	{
		//Holder 비움
		GameObjectTool.RemoveAllChild(i_objGrid.transform);

		m_nItemCount = 0;

		AdjustHolderRectSize();

		// Back to the top of the list.
		i_objScrollRect.verticalNormalizedPosition = 1f;
	}

	//객체를 홀더 끝에 추가한다.
	public void AddItem(GameObject objItem)
	{
		//객체 설정.(홀더에 추가)
		Transform tr = objItem.transform;
		tr.SetParent(i_objGrid.transform);
		objItem.SetActive(true);

		tr.localScale = Vector3.one;
		tr.localPosition = Vector3.zero;

		m_nItemCount++;

		AdjustHolderRectSize();
	}

	//아이템 개수에 맞게 Height를 조정한다.
	private void AdjustHolderRectSize()
	{
		RectTransform rsTr = i_rtfmItemHolder;

		// One cell per item with the spacing between them, e.g. 3 items of 100 with spacing 10
		// make 320.
		float height = 0f;
		if (m_nItemCount > 0)
		{
			height = i_objGrid.cellSize.y * m_nItemCount + i_objGrid.spacing.y * (m_nItemCount - 1);
		}
		rsTr.sizeDelta = new Vector2(rsTr.sizeDelta.x, height);
	}
}
