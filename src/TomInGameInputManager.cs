/*
 * Turns EventTrigger pointer events and the arrow and space keys into runner actions: swipes
 * become Left, Right, Up or Down, and a quick second tap becomes TryRide. Start converts
 * minSwipeInch to pixels, registers the listeners and ties the trigger's enabled state to the
 * GameUIManager start, pause and resume events. All input is ignored unless InGameManager is
 * PLAYING. m_bDrag marks that the current touch has already swiped, so Drag and OnPointerUp fire
 * at most one swipe per touch.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using tangent.callerel.ui.game;

public class TomInGameInputManager : MonoBehaviour
{
	private TomRunnerController runner;

	public float minSwipeInch = 0.03f;

	public EventTrigger i_eventTrigger;

	private float minSwipeDistancePixels;

	private bool m_bDrag;

	private Vector2 touchStartPos;

	private float lastTouchDownTime;

	private const float doubleClickTimeLimit = 0.25f;

	private void Start()
	{
		// If Screen.dpi reports 0, 200 is used instead, so the default 0.03 inch becomes 6 pixels.
		float dpi = 200f;
		if (Screen.dpi != 0f)
		{
			dpi = Screen.dpi;
		}
		minSwipeDistancePixels = minSwipeInch * dpi;
		runner = GetComponent<TomRunnerController>();
		try
		{
			EventTrigger.Entry pointerDownEntry = new EventTrigger.Entry();
			pointerDownEntry.eventID = EventTriggerType.PointerDown;
			pointerDownEntry.callback.AddListener(delegate(BaseEventData data)
			{
				OnPointerDown((PointerEventData)data);
			});
			i_eventTrigger.triggers.Add(pointerDownEntry);
			EventTrigger.Entry pointerUpEntry = new EventTrigger.Entry();
			pointerUpEntry.eventID = EventTriggerType.PointerUp;
			pointerUpEntry.callback.AddListener(delegate(BaseEventData data)
			{
				OnPointerUp((PointerEventData)data);
			});
			i_eventTrigger.triggers.Add(pointerUpEntry);
			EventTrigger.Entry dragEntry = new EventTrigger.Entry();
			dragEntry.eventID = EventTriggerType.Drag;
			dragEntry.callback.AddListener(delegate(BaseEventData data)
			{
				Drag((PointerEventData)data);
			});
			i_eventTrigger.triggers.Add(dragEntry);
		}
		catch
		{
			TLog.LogError("Event Trigger Error");
		}
		GameUIManager.OnPauseRunning += SetTriggerDisabled;
		GameUIManager.OnResumeRunning += SetTriggerEnabled;
		GameUIManager.OnStartRunning += SetTriggerEnabled;
	}

	private void SetTriggerEnabled()
	{
		i_eventTrigger.enabled = true;
	}

	private void SetTriggerDisabled()
	{
		i_eventTrigger.enabled = false;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (InGameManager.Instance.GetState() != InGameManager.STATE.PLAYING)
		{
			return;
		}
		touchStartPos = eventData.position;
		// During the gold pocket a tap spawns a coin, and swipes and rides are blocked.
		if (runner.IsGoldPocket)
		{
			runner.m_GoldPocketController.CreateTapCoin();
		}
		// A double tap is a press within 0.25 s of the previous press. m_bDrag still holds the
		// previous touch's state at this point, so a swipe on that touch cancels the double tap.
		if (!m_bDrag && !runner.IsGoldPocket && !runner.isTouchDelay && Time.time - lastTouchDownTime < doubleClickTimeLimit)
		{
			runner.TryRide();
		}
		m_bDrag = false;
		lastTouchDownTime = Time.time;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (InGameManager.Instance.GetState() != InGameManager.STATE.PLAYING)
		{
			return;
		}
		TLog.Log("pointer up");
		if (!runner.IsGoldPocket && !m_bDrag)
		{
			Vector2 position = eventData.position;
			if (Vector2.Distance(position, touchStartPos) > minSwipeDistancePixels)
			{
				float dy = position.y - touchStartPos.y;
				float dx = position.x - touchStartPos.x;
				// Atan2(dx, dy) gives degrees clockwise from up, and subtracting 45 then wrapping
				// centres four 90° sectors on the axes. A right swipe gives 90, which becomes 45
				// (Right). A down swipe gives 180, which becomes 135 (Down). A left swipe gives
				// -90, which becomes 225 (Left). An up swipe gives 0, which becomes 315 (Up).
				float angle = 57.29578f * Mathf.Atan2(dx, dy);
				angle = (360f + angle - 45f) % 360f;
				Debug.Log(angle);
				SwipeGesture(angle);
				m_bDrag = true;
			}
		}
	}

	public void Drag(PointerEventData eventData)
	{
		TLog.Log("Drag: " + eventData.position);
		if (InGameManager.Instance.GetState() != InGameManager.STATE.PLAYING)
		{
			return;
		}
		if (!runner.IsGoldPocket && !m_bDrag)
		{
			Vector2 position = eventData.position;
			if (Vector2.Distance(position, touchStartPos) > minSwipeDistancePixels)
			{
				float dy = position.y - touchStartPos.y;
				float dx = position.x - touchStartPos.x;
				float angle = 57.29578f * Mathf.Atan2(dx, dy);
				angle = (360f + angle - 45f) % 360f;
				SwipeGesture(angle);
				m_bDrag = true;
			}
		}
	}

	private IEnumerator MoveCoroutine(Touch[] touches)
	{
		for (int i = 0; i < touches.Length; i++)
		{
			Touch touch = Input.touches[i];
			Vector2 position = touch.position;
			if (Vector2.Distance(position, touchStartPos) > minSwipeDistancePixels)
			{
				float dy = position.y - touchStartPos.y;
				float dx = position.x - touchStartPos.x;
				float angle = 57.29578f * Mathf.Atan2(dx, dy);
				angle = (360f + angle - 45f) % 360f;
				Debug.Log(angle);
				SwipeGesture(angle);
				m_bDrag = false;
			}
			yield return null;
		}
		yield return null;
	}

	/// <summary>
	/// The angle arrives already shifted into 0 to 360. Sectors 0–90, 90–180, 180–270 and 270–360
	/// map to Right, Down, Left and Up.
	/// </summary>
	private void SwipeGesture(float angle)
	{
		if (angle < 90f)
		{
			runner.Right();
		}
		else if (angle < 180f)
		{
			runner.Down();
		}
		else if (angle < 270f)
		{
			runner.Left();
		}
		else
		{
			runner.Up();
		}
	}

	private void Update()
	{
		// The keys form an else-if chain, so at most one action happens per frame, with the arrows
		// taking priority over space.
		if (InGameManager.Instance.GetState() == InGameManager.STATE.PLAYING && !runner.IsGoldPocket)
		{
			if (Input.GetKeyDown(KeyCode.LeftArrow))
			{
				runner.Left();
			}
			else if (Input.GetKeyDown(KeyCode.RightArrow))
			{
				runner.Right();
			}
			else if (Input.GetKeyDown(KeyCode.UpArrow))
			{
				runner.Up();
			}
			else if (Input.GetKeyDown(KeyCode.DownArrow))
			{
				runner.Down();
			}
			else if (!runner.IsGoldPocket && Input.GetKeyDown(KeyCode.Space))
			{
				runner.TryRide();
			}
		}
	}

	/// <summary>
	/// Uses the same angle mapping as SwipeGesture and reports whether the touch moved far enough
	/// to count as a swipe.
	/// </summary>
	private bool TestForSwipeGesture(Touch touch)
	{
		Vector2 position = touch.position;
		if (Vector2.Distance(position, touchStartPos) > minSwipeDistancePixels)
		{
			float dy = position.y - touchStartPos.y;
			float dx = position.x - touchStartPos.x;
			float angle = 57.29578f * Mathf.Atan2(dx, dy);
			angle = (360f + angle - 45f) % 360f;
			Debug.Log(angle);
			if (angle < 90f)
			{
				runner.Right();
			}
			else if (angle < 180f)
			{
				runner.Down();
			}
			else if (angle < 270f)
			{
				runner.Left();
			}
			else
			{
				runner.Up();
			}
			return true;
		}
		return false;
	}
}
