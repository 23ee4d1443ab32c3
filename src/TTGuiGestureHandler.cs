using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tracks the pointers on a control in touch order: their positions, their movement in the last
/// drag event and since they went down. A second finger is tracked only while
/// itsEvaluateTwoFingerGestures is set.
/// </summary>
public class TTGuiGestureHandler : TTGuiControl
{
	//=======================================================================================
	// MEMBER VARIABLES
	//=======================================================================================

	protected TTCameraManager itsCameraManager;
	protected bool itsEvaluateTwoFingerGestures = false;

	protected List<int> itsPointerIDs = new List<int>();
	protected Dictionary<int, Vector2> itsPointerPositions = new Dictionary<int, Vector2>();
	protected Dictionary<int, Vector2> itsPointerDeltas = new Dictionary<int, Vector2>();
	protected Dictionary<int, Vector2> itsPointerTotalDeltas = new Dictionary<int, Vector2>();

	//=======================================================================================
	// METHODS
	//=======================================================================================

	public virtual void OnPointerDown(PointerEventData theData)
	{
		if (itsPointerIDs.Count > 0 && !itsEvaluateTwoFingerGestures)
		{
			return;
		}
		itsPointerIDs.Add(theData.pointerId);
		itsPointerPositions[theData.pointerId] = theData.position;
		itsPointerDeltas[theData.pointerId] = Vector2.zero;
		itsPointerTotalDeltas[theData.pointerId] = Vector2.zero;
	}

	/// <summary>
	/// The deltas hold this event's movement, so the pointers that did not move in it get zero.
	/// </summary>
	public virtual void OnDrag(PointerEventData theData)
	{
		if (!itsPointerIDs.Contains(theData.pointerId))
		{
			return;
		}
		foreach (int myID in itsPointerIDs)
		{
			itsPointerDeltas[myID] = Vector2.zero;
		}
		itsPointerPositions[theData.pointerId] = theData.position;
		itsPointerDeltas[theData.pointerId] = theData.delta;
		itsPointerTotalDeltas[theData.pointerId] += theData.delta;
	}

	public virtual void OnPointerUp(PointerEventData theData)
	{
		itsPointerIDs.Remove(theData.pointerId);
		itsPointerPositions.Remove(theData.pointerId);
		itsPointerDeltas.Remove(theData.pointerId);
		itsPointerTotalDeltas.Remove(theData.pointerId);
	}

	public virtual void OnPointerExit(PointerEventData theData)
	{
	}

	public int GetPointerCount()
	{
		return itsPointerIDs.Count;
	}

	/// <summary>
	/// The screen point measured from the control's left edge and vertical middle, divided by the
	/// control's width and height.
	/// </summary>
	public Vector2 GetNormalizedControlSpacePosition(Vector2 theScreenPosition)
	{
		RectTransform myRectTransform = GetRectTransform();
		Rect myRect = myRectTransform.rect;
		Vector3 myPivot = myRectTransform.position;
		float myLeft = myPivot.x + myRect.x;
		float myMiddle = myPivot.y + myRect.y + myRect.height / 2;
		return new Vector2((theScreenPosition.x - myLeft) / myRect.width, (theScreenPosition.y - myMiddle) / myRect.height);
	}
}
