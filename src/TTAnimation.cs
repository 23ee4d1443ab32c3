using UnityEngine;

/// <summary>
/// A linear animation: its type and the world point it moves about.
/// </summary>
public class TTAnimation
{
	//=======================================================================================
	// MEMBER VARIABLES
	//=======================================================================================

	public enum eAnimationType
	{
		eLinearTransformHorizontal,
		eLinearTransformVertical,
		eLinearTransformRotation,
		eLinearTransformScale
	}

	public eAnimationType itsAnimationType;
	public Vector3 itsPivot;

	//=======================================================================================
	// METHODS
	//=======================================================================================

	public TTAnimation(eAnimationType theAnimationType, Vector3 thePivot)
	{
		itsAnimationType = theAnimationType;
		itsPivot = thePivot;
	}
}
