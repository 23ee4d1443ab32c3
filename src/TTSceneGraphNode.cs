using UnityEngine;

/// <summary>
/// A node of the scene graph, with its id and animations.
/// </summary>
public class TTSceneGraphNode : MonoBehaviour
{
	//=======================================================================================
	// MEMBER VARIABLES
	//=======================================================================================

	public int itsID;
	public bool itsIsFlipped = false;

	//=======================================================================================
	// METHODS
	//=======================================================================================

	public int GetID()
	{
		return itsID;
	}

	public TTSceneGraphAnimations GetNodeAnimations()
	{
		return GetComponent<TTSceneGraphAnimations>();
	}

	/// <summary>
	/// Whether the node is shown mirrored: flipped itself or under a flipped parent, not both.
	/// </summary>
	public bool IsFlippedGlobal()
	{
		TTSceneGraphNode myParent = transform.parent == null ? null : transform.parent.GetComponent<TTSceneGraphNode>();
		return itsIsFlipped != (myParent != null && myParent.IsFlippedGlobal());
	}
}
