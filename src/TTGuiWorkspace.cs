/*
 * Turns touch gestures on the workspace into linear animation recording and live control. Pointer
 * bookkeeping (itsPointerIDs, positions, per-frame deltas and total deltas) is inherited. Drag,
 * down and up call the base first, then stop when GetLockControl() is non-null. OnDrag moves a
 * cursor to the single finger or to the midpoint of two. While TTData reports eRecordingLinear, a
 * one-finger drag past 15 units starts a translation recording and a two-finger twist past 5
 * degrees starts a rotation recording, with at most one start per gesture. A coroutine then adds
 * that frame's movement to every active root node's linear strength and sends it over the network.
 */
using UnityEngine;
using EnumHelper = EnumExtensions.EnumExtensions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class TTGuiWorkspace : TTGuiGestureHandler
{
	//=======================================================================================
	// MEMBER VARIABLES
	//=======================================================================================

	// Cached
	private TTGuiHUD itsGuiHud;
	private TTData itsData;
	private TTSceneGraph itsScenegraph;
	private TTAnimationManager itsAnimationManager;
	private TTNetworkClient itsNetworkClient;

	/// <summary>
	/// Type of the last recording started. The coroutine reads it on every linear drag, even when
	/// no recording started in the current gesture.
	/// </summary>
	private TTAnimation.eAnimationType itsAnimationType = TTAnimation.eAnimationType.eLinearTransformHorizontal;

	public TTGuiButton itsCursor;

	/// <summary>
	/// Multiplies degrees per frame of two-finger twist into linear strength.
	/// </summary>
	public float itsSensitivityLinearRotation = 0.01f;
	/// <summary>
	/// Multiplies per-frame pointer movement into linear strength.
	/// </summary>
	public float itsSensitivityLinearTransform = 0.01f;

	/// <summary>
	/// Unit direction from the second pointer to the first, or Vector2.up with one pointer; filled
	/// by CalculateCursorPosition.
	/// </summary>
	private Vector3 itsDirectionBetweenTwoPointers;

	private RectTransform itsCursorRectTransform;

	/// <summary>
	/// Set when a recording starts and cleared only when all pointers are up, so a gesture can
	/// start at most one recording.
	/// </summary>
	private bool itsIsRecordingLinear = false;

	/// <summary>
	/// Signed twist accumulated over two-finger drag frames; reset on each pointer down and once
	/// rotation recording starts.
	/// </summary>
	private float itsAngleSum = 0;
	private float itsDifferenceSum = 0;

	//=======================================================================================
	// METHODS
	//=======================================================================================
		
	//---------------------------------------------------------------------------------------
	// UnityMethods
	//---------------------------------------------------------------------------------------

	void Start ()
	{
		// Fields not declared in this class come from the base gesture handler.
		itsCameraManager = KGFAccessor.GetObject<TTCameraManager>();
		itsEvaluateTwoFingerGestures = true;

		itsCursorRectTransform = itsCursor.GetComponent<RectTransform>();
		
		itsGuiHud = KGFAccessor.GetObject<TTGuiHUD>();
		itsData = KGFAccessor.GetObject<TTData>();
		itsScenegraph = KGFAccessor.GetObject<TTSceneGraph>();
		itsAnimationManager = KGFAccessor.GetObject<TTAnimationManager>();
		itsNetworkClient = KGFAccessor.GetObject<TTNetworkClient>();
	}

	//---------------------------------------------------------------------------------------
	// Events
	//---------------------------------------------------------------------------------------

	public override void OnDrag(PointerEventData theData)
	{
		base.OnDrag(theData);

		// The base has already updated pointer tracking, so a lock skips only the HUD, the cursor
		// and recording.
		if (GetLockControl() != null)
		{
			return;
		}
		
		itsGuiHud.OnDrag(theData);


		CalculateCursorPosition();


		if (itsData.GetRecordingAnimationStatus() == TTData.eRecordingAnimationStatus.eRecordingLinear)
		{
			if (itsPointerIDs.Count == 1)
			{
				int myId = itsPointerIDs[0];

				// Total deltas measure movement since the drag began, unlike the per-frame deltas
				// used for control. X is tested first, so a drag of (20, 20) starts horizontal,
				// while (3, 20) starts vertical.
				float myDeltaX = itsPointerTotalDeltas[myId].x;
				float myDeltaY = itsPointerTotalDeltas[myId].y;

				if (Mathf.Abs(myDeltaX) > 15 && !itsIsRecordingLinear)
				{
					RecordLinearTranslationHorizontal();
				}
				else if (Mathf.Abs(myDeltaY) > 15 && !itsIsRecordingLinear)
				{
					RecordLinearTranslationVertical();
				}
			}
			else if (itsPointerIDs.Count == 2)
			{
				// Example: three frames of 2 degrees each sum to 6, which exceeds 5, so rotation
				// recording starts and the sum is cleared.
				itsAngleSum += GetAngleBetweenTwoPointers();
				itsDifferenceSum += GetDistanceDifferenceBetweenTwoPointers();

				// Delay recording a bit to fix 3-finger-tap recognition
				if (Mathf.Abs(itsAngleSum) > 5.0f && !itsIsRecordingLinear)
				{
					RecordLinearRotation();
					itsAngleSum = 0;
				}

			}

			// Started on every linear-recording drag event, whether or not a recording began; it
			// is started by name.
			StartCoroutine("ControlLinearAnimationsWithDelay");

		}
	}

	private IEnumerator ControlLinearAnimationsWithDelay()
	{
		// Yields so the strength update runs after this drag event has finished instead of inside
		// it.
		yield return new WaitForSeconds(0.001f);

		if (itsAnimationType == TTAnimation.eAnimationType.eLinearTransformRotation)
		{
			ControlLinearRotation();
		}
		else if (itsAnimationType == TTAnimation.eAnimationType.eLinearTransformHorizontal ||
				itsAnimationType == TTAnimation.eAnimationType.eLinearTransformVertical)
		{
			ControlLinearTranslation();
		}
	}

	/// <summary>
	/// Uses per-frame deltas: a 10 px move right at sensitivity 0.01 adds 0.1 to each node's
	/// strength.
	/// </summary>
	private void ControlLinearTranslation()
	{
		if (itsPointerIDs.Count == 1)
		{
			int myId = itsPointerIDs[0];

			// Default horizontal
			float myDelta = itsPointerDeltas[myId].x;

			// Use vertical delta
			if (itsAnimationType == TTAnimation.eAnimationType.eLinearTransformVertical)
			{
				myDelta = itsPointerDeltas[myId].y;
			}

			foreach (TTSceneGraphNode node in itsScenegraph.GetSceneGraphRootNodesActive())
			{
				TTSceneGraphAnimations myAnimations = node.GetNodeAnimations();

				float myLinearStrength = myAnimations.GetLinearAnimationStrength();
				myLinearStrength += myDelta * itsSensitivityLinearTransform;
				// The new strength goes through itsData by node ID, and the node's animation
				// object is then sent to the network client.
				itsData.SetNodeLinearAnimationStrength(node.GetID(), myLinearStrength);

				itsNetworkClient.SendLinearAnimationStrength(myAnimations);
			}
		}
	}

	/// <summary>
	/// Previous positions are rebuilt by subtracting each pointer's per-frame delta; a positive
	/// result means the fingers moved apart this frame.
	/// </summary>
	private float GetDistanceDifferenceBetweenTwoPointers()
	{
		int id1 = itsPointerIDs[0];
		int id2 = itsPointerIDs[1];
		Vector2 p1 = itsPointerPositions[id1];
		Vector2 p1o = p1 - itsPointerDeltas[id1];
		Vector2 p2 = itsPointerPositions[id2];
		Vector2 p2o = p2 - itsPointerDeltas[id2];

		float myCurrentDistance = Vector2.Distance(p1, p2);
		float myPreviousDistance = Vector2.Distance(p1o, p2o);

		return myCurrentDistance - myPreviousDistance;
	}

	private float GetAngleBetweenTwoPointers()
	{
		int id1 = itsPointerIDs[0];
		int id2 = itsPointerIDs[1];
		Vector2 p1 = itsPointerPositions[id1];
		Vector2 p1o = p1 - itsPointerDeltas[id1];
		Vector2 p2 = itsPointerPositions[id2];
		Vector2 p2o = p2 - itsPointerDeltas[id2];
		Vector2 myCurrentLine = p1 - p2;
		Vector2 myPreviousLine = p1o - p2o;

		// Vector2.Angle is unsigned; the sign comes from the z of the cross product, where the
		// vectors are widened with z = 0. Example: previous line (1,0) and current line (0,1) give
		// 90 degrees with cross z = 1, so the result is -90. A counterclockwise turn is negative
		// and a clockwise turn positive.
		float myAngle = Vector2.Angle(myPreviousLine, myCurrentLine);
		Vector3 myCross = Vector3.Cross(myPreviousLine, myCurrentLine);
		float mySign = -1.0f;
		if (myCross.z < 0)
		{
			mySign = 1.0f;
		}

		myAngle *= mySign;

		return myAngle;
	}

	private void ControlLinearRotation()
	{
		if (itsPointerIDs.Count == 2)
		{
			float myAngle = GetAngleBetweenTwoPointers();

			foreach (TTSceneGraphNode node in itsScenegraph.GetSceneGraphRootNodesActive())
			{
				// A globally flipped node gets the opposite rotation contribution.
				float myNodeFactor = node.IsFlippedGlobal() ? -1 : 1;

				TTSceneGraphAnimations myAnimations = node.GetNodeAnimations();
				float myLinearStrength = myAnimations.GetLinearAnimationStrength();
				myLinearStrength += myAngle * itsSensitivityLinearRotation * myNodeFactor;
				itsData.SetNodeLinearAnimationStrength(node.GetID(), myLinearStrength);

				itsNetworkClient.SendLinearAnimationStrength(myAnimations);
			}
		}
	}

	public override void OnPointerDown(PointerEventData theData)
	{
		base.OnPointerDown(theData);

		if (GetLockControl() != null)
		{
			return;
		}

		// Every new finger clears the twist sum, so a third finger landing restarts the 5-degree
		// threshold.
		itsAngleSum = 0;

		itsData.SetPointersActiveInWorkspace(true);
		itsGuiHud.OnPointerDown(theData);

		CalculateCursorPosition();
	}

	private void RecordLinearScale()
	{
		if (itsData.GetRecordingAnimationStatus() == TTData.eRecordingAnimationStatus.eRecordingLinear &&
			this.GetPointerCount() == 2 && !itsIsRecordingLinear)
		{
			Vector3 myPosition = GetFirstFingerPosition();

			itsAnimationManager.RecordLinearTransform(myPosition, TTAnimation.eAnimationType.eLinearTransformScale);
			itsIsRecordingLinear = true;
			itsAnimationType = TTAnimation.eAnimationType.eLinearTransformScale;
		}
	}

	private void RecordLinearRotation()
	{
		// The status and pointer-count checks repeat the OnDrag conditions, and the recording is
		// anchored at the first finger's world position.
		if (itsData.GetRecordingAnimationStatus() == TTData.eRecordingAnimationStatus.eRecordingLinear &&
			this.GetPointerCount() == 2 && !itsIsRecordingLinear)
		{
			Vector3 myPosition = GetFirstFingerPosition();

			itsAnimationManager.RecordLinearTransform(myPosition, TTAnimation.eAnimationType.eLinearTransformRotation);
			itsIsRecordingLinear = true;
			itsAnimationType = TTAnimation.eAnimationType.eLinearTransformRotation;
		}
	}

	private void RecordLinearTranslationHorizontal()
	{
		if (itsData.GetRecordingAnimationStatus() == TTData.eRecordingAnimationStatus.eRecordingLinear &&
			this.GetPointerCount() == 1 && !itsIsRecordingLinear)
		{
			// Get cursor position
			Vector3 myPosition = GetCursorPosition();

			itsAnimationManager.RecordLinearTransform(myPosition, TTAnimation.eAnimationType.eLinearTransformHorizontal);
			itsIsRecordingLinear = true;
			itsAnimationType = TTAnimation.eAnimationType.eLinearTransformHorizontal;
		}
	}

	private void RecordLinearTranslationVertical()
	{
		if (itsData.GetRecordingAnimationStatus() == TTData.eRecordingAnimationStatus.eRecordingLinear &&
			this.GetPointerCount() == 1 && !itsIsRecordingLinear)
		{
			// Get cursor position
			Vector3 myPosition = GetCursorPosition();

			itsAnimationManager.RecordLinearTransform(myPosition, TTAnimation.eAnimationType.eLinearTransformVertical);
			itsIsRecordingLinear = true;
			itsAnimationType = TTAnimation.eAnimationType.eLinearTransformVertical;
		}
	}

	public override void OnPointerUp(PointerEventData theData)
	{
		base.OnPointerUp(theData);
		if (GetLockControl() != null)
		{
			return;
		}

		// Lifting one of two fingers keeps the recording flag set; only the last pointer up clears
		// it and marks the workspace as inactive.
		if (itsPointerIDs.Count == 0)
		{
			itsIsRecordingLinear = false;
			itsData.SetPointersActiveInWorkspace(false);
		}
		
		itsGuiHud.OnPointerUp(theData);
	}

	public override void OnPointerExit(PointerEventData theData)
	{
		base.OnPointerExit(theData);
		itsGuiHud.OnPointerExit(theData);
	}

	public Vector3 GetCursorPosition()
	{
		// A null camera treats the cursor as a screen-space overlay element. The resulting point
		// has z = 0, so ScreenToWorldPoint places it at zero depth from the graphics camera.
		Vector3 screenPoint = RectTransformUtility.WorldToScreenPoint(null, itsCursor.transform.position);
		return itsCameraManager.GetCameraGraphics().GetCamera().ScreenToWorldPoint(screenPoint);
	}

	public Vector3 GetFirstFingerPosition()
	{
		// Needs at least one tracked pointer, or indexing fails.
		int id1 = itsPointerIDs[0];
		Vector3 screenPoint = itsPointerPositions[id1];
		return itsCameraManager.GetCameraGraphics().GetCamera().ScreenToWorldPoint(screenPoint);
	}

	public Vector3 GetDirectionBetweenTwoPointers()
	{
		return itsDirectionBetweenTwoPointers;
	}

	/// <summary>
	/// With zero or three or more pointers the cursor is left where it is.
	/// </summary>
	private void CalculateCursorPosition()
	{
		Vector2 myPos = Vector2.zero;

		if (itsPointerIDs.Count == 1)
		{
			int id1 = itsPointerIDs[0];
			Vector2 p1 = itsPointerPositions[id1];
			// The normalized position is scaled by the rect size, and half the height is added to
			// y. Example: normalized (0.25, 0) in an 800x600 rect gives (200, 300).
			myPos = this.GetNormalizedControlSpacePosition(p1);
			myPos.x *= this.GetRectTransform().rect.width;
			myPos.y *= this.GetRectTransform().rect.height;
			myPos.y += this.GetRectTransform().rect.height / 2;

			itsCursorRectTransform.anchoredPosition = myPos;

			itsDirectionBetweenTwoPointers = Vector2.up;
		}
		else if (itsPointerIDs.Count == 2)
		{
			int id1 = itsPointerIDs[0];
			Vector2 p1 = this.GetNormalizedControlSpacePosition(itsPointerPositions[id1]);
			p1.x *= this.GetRectTransform().rect.width;
			p1.y *= this.GetRectTransform().rect.height;
			p1.y += this.GetRectTransform().rect.height / 2;
			int id2 = itsPointerIDs[1];
			Vector2 p2 = this.GetNormalizedControlSpacePosition(itsPointerPositions[id2]);
			p2.x *= this.GetRectTransform().rect.width;
			p2.y *= this.GetRectTransform().rect.height;
			p2.y += this.GetRectTransform().rect.height / 2;

			// Built from raw screen positions rather than the scaled control-space ones; z is
			// cleared before normalizing.
			itsDirectionBetweenTwoPointers = (itsPointerPositions[id1] - itsPointerPositions[id2]);
			itsDirectionBetweenTwoPointers.z = 0;
			itsDirectionBetweenTwoPointers.Normalize();

			// The cursor sits at the midpoint of the two scaled finger positions.
			myPos = (p1 + p2) / 2;
			itsCursorRectTransform.anchoredPosition = myPos;
		}
	}
}
