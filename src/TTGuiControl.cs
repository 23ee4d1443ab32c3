using UnityEngine;

/// <summary>
/// Base of the panels and buttons. StartInternal runs when the control wakes, so derived classes
/// keep their own Start and OnEnable. One control at a time may hold the input lock.
/// </summary>
public class TTGuiControl : MonoBehaviour
{
	//=======================================================================================
	// MEMBER VARIABLES
	//=======================================================================================

	protected static TTGuiControl itsLockControl;

	//=======================================================================================
	// METHODS
	//=======================================================================================

	private void Awake()
	{
		StartInternal();
	}

	public virtual void StartInternal()
	{
	}

	public RectTransform GetRectTransform()
	{
		return GetComponent<RectTransform>();
	}

	/// <summary>
	/// The control that holds the input lock, or null.
	/// </summary>
	public TTGuiControl GetLockControl()
	{
		return itsLockControl;
	}
}
