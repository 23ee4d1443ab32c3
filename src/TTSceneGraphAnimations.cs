using UnityEngine;

/// <summary>
/// A node's linear animation and its strength.
/// </summary>
public class TTSceneGraphAnimations : MonoBehaviour
{
	//=======================================================================================
	// MEMBER VARIABLES
	//=======================================================================================

	private TTAnimation itsLinearAnimation;
	private float itsLinearAnimationStrength = 0;

	//=======================================================================================
	// METHODS
	//=======================================================================================

	public TTSceneGraphNode GetNode()
	{
		return GetComponent<TTSceneGraphNode>();
	}

	public TTAnimation GetLinearAnimation()
	{
		return itsLinearAnimation;
	}

	/// <summary>
	/// A new linear animation starts with no strength.
	/// </summary>
	public void SetLinearAnimation(TTAnimation theAnimation)
	{
		itsLinearAnimation = theAnimation;
		itsLinearAnimationStrength = 0;
	}

	public float GetLinearAnimationStrength()
	{
		return itsLinearAnimationStrength;
	}

	public void SetLinearAnimationStrength(float theStrength)
	{
		itsLinearAnimationStrength = theStrength;
	}
}
