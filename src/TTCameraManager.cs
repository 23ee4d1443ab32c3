using UnityEngine;

/// <summary>
/// Holds the cameras.
/// </summary>
public class TTCameraManager : MonoBehaviour
{
	//=======================================================================================
	// MEMBER VARIABLES
	//=======================================================================================

	public TTCamera itsCameraGraphics;

	//=======================================================================================
	// METHODS
	//=======================================================================================

	public TTCamera GetCameraGraphics()
	{
		return itsCameraGraphics;
	}
}
