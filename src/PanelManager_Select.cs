using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Shows one item of a list at a time: the previous and next buttons change the selected item,
/// and dragging a finger across the panel turns the displayed model around its vertical axis.
/// </summary>
public class PanelManager_Select : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public delegate void ON_CHANGE_SELECTED(int nSelectedIndex);
	public event ON_CHANGE_SELECTED OnChangeSelectedEventHandler;


	//////////////
	//Public 변수

	public Transform		i_tfmItemHolder;			//아이템을 담는 객체

	public float			i_fRotateSpeed = 0.5f;		//드래그 1픽셀당 회전 각도


	//////////////
	//Private 변수

	private List<GameObject>	m_listItem = new List<GameObject>();
	private int					m_nSelectedItem = 0;		//보여지는 아이템 인덱스

	private Transform			m_tfmDisplayModel = null;	//드래그로 회전시키는 모델
	private bool				m_bDragging = false;


	void Update()
	{
		if (m_bDragging && m_tfmDisplayModel != null && Input.touchCount > 0)
		{
			// Dragging to the right turns the model to the right, e.g. 20 pixels at speed 0.5 turn
			// it 10 degrees.
			float fAngle = -Input.GetTouch(0).deltaPosition.x * i_fRotateSpeed;
			m_tfmDisplayModel.Rotate(0f, fAngle, 0f);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		m_bDragging = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		m_bDragging = false;
	}

	/// <summary>
	/// Clear All Items
	/// </summary>
	public void RemoveAll()
	{
		// Goes from the last child down, since detaching a child lowers childCount.
		for (int i = i_tfmItemHolder.childCount - 1; i >= 0; i--)
		{
			Transform trItem = i_tfmItemHolder.GetChild(i);
			trItem.SetParent(null);
			Destroy(trItem.gameObject);
		}

		m_listItem.Clear();
		m_nSelectedItem = 0;
		m_tfmDisplayModel = null;
	}

	/// <summary>
	/// Adds the item at the end of the list; only the selected item is shown.
	/// </summary>
	public void AddItem(GameObject objItem)
	{
		Transform tr = objItem.transform;
		tr.SetParent(i_tfmItemHolder);

		tr.localScale = Vector3.one;
		tr.localPosition = Vector3.zero;

		objItem.SetActive(m_listItem.Count == m_nSelectedItem);

		m_listItem.Add(objItem);
	}

	/// <summary>
	/// Sets the model that dragging turns. When the model belongs to one of the items, that item
	/// becomes the selected one, so the buttons move on from it.
	/// </summary>
	public void SetDisplayModelTransform(Transform tfmModel)
	{
		m_tfmDisplayModel = tfmModel;

		for (int i = 0; i < m_listItem.Count; i++)
		{
			if (tfmModel != null && tfmModel.IsChildOf(m_listItem[i].transform))
			{
				m_nSelectedItem = i;
				break;
			}
		}
	}

	public void OnClick_Prev()
	{
		if (m_listItem.Count == 0)
		{
			return;
		}

		// Wraps around, from the first item to the last.
		ChangeSelected((m_nSelectedItem + m_listItem.Count - 1) % m_listItem.Count);
	}

	public void OnClick_Next()
	{
		if (m_listItem.Count == 0)
		{
			return;
		}

		// Wraps around, from the last item to the first.
		ChangeSelected((m_nSelectedItem + 1) % m_listItem.Count);
	}

	//선택된 아이템이 바뀜
	void ChangeSelected(int nIndex)
	{
		if (nIndex == m_nSelectedItem)
		{
			return;
		}

		m_listItem[m_nSelectedItem].SetActive(false);
		m_nSelectedItem = nIndex;
		m_listItem[m_nSelectedItem].SetActive(true);

		if (OnChangeSelectedEventHandler != null)
		{
			OnChangeSelectedEventHandler(m_nSelectedItem);
		}
	}
}
