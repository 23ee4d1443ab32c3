using System;
using UnityEngine.EventSystems;

/// <summary>
/// Raises EventReleased on pointer up and EventTap on a tap, only while interactable. A toggle
/// button toggles itself when released. While held down it holds the input lock.
/// </summary>
public class TTGuiButton : TTGuiControl
{
	//=======================================================================================
	// MEMBER VARIABLES
	//=======================================================================================

	public event Action<TTGuiButton, PointerEventData> EventReleased;
	public event Action<TTGuiButton, PointerEventData> EventTap;

	public bool itsIsToggle = false;

	private bool itsInteractable = true;
	private bool itsToggled = false;

	//=======================================================================================
	// METHODS
	//=======================================================================================

	public void OnPointerDown(PointerEventData theData)
	{
		if (itsInteractable)
		{
			itsLockControl = this;
		}
	}

	public void OnPointerUp(PointerEventData theData)
	{
		bool myIsTap = itsLockControl == this;
		if (myIsTap)
		{
			itsLockControl = null;
		}
		if (!itsInteractable)
		{
			return;
		}
		if (itsIsToggle)
		{
			SetToggled(true);
		}
		EventReleased?.Invoke(this, theData);
		if (myIsTap)
		{
			EventTap?.Invoke(this, theData);
		}
	}

	public void SetInteractable(bool theInteractable)
	{
		itsInteractable = theInteractable;
	}

	public bool IsInteractable()
	{
		return itsInteractable;
	}

	public void SetToggled(bool theToggled)
	{
		itsToggled = theToggled;
	}

	public bool IsToggled()
	{
		return itsToggled;
	}
}
