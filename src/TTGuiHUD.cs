using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Heads-up display. It hides while a finger is down or dragging on the workspace and shows again
/// when the finger is lifted or leaves it.
/// </summary>
public class TTGuiHUD : MonoBehaviour
{
	//=======================================================================================
	// METHODS
	//=======================================================================================

	public void OnPointerDown(PointerEventData theData)
	{
		gameObject.SetActive(false);
	}

	public void OnDrag(PointerEventData theData)
	{
		gameObject.SetActive(false);
	}

	public void OnPointerUp(PointerEventData theData)
	{
		gameObject.SetActive(true);
	}

	public void OnPointerExit(PointerEventData theData)
	{
		gameObject.SetActive(true);
	}
}
