using UnityEngine;

/// <summary>
/// A camera of the app.
/// </summary>
public class TTCamera : MonoBehaviour
{
	//=======================================================================================
	// METHODS
	//=======================================================================================

	public Camera GetCamera()
	{
		return GetComponent<Camera>();
	}
}
