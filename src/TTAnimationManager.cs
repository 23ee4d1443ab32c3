using UnityEngine;

/// <summary>
/// Records animations on the scene graph's nodes.
/// </summary>
public class TTAnimationManager : MonoBehaviour
{
	//=======================================================================================
	// METHODS
	//=======================================================================================

	/// <summary>
	/// Gives every active root node a linear animation of this type about this world point.
	/// </summary>
	public void RecordLinearTransform(Vector3 thePosition, TTAnimation.eAnimationType theAnimationType)
	{
		foreach (TTSceneGraphNode myNode in KGFAccessor.GetObject<TTSceneGraph>().GetSceneGraphRootNodesActive())
		{
			myNode.GetNodeAnimations().SetLinearAnimation(new TTAnimation(theAnimationType, thePosition));
		}
	}
}
