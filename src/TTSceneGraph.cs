using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's nodes.
/// </summary>
public class TTSceneGraph : MonoBehaviour
{
	//=======================================================================================
	// MEMBER VARIABLES
	//=======================================================================================

	public List<TTSceneGraphNode> itsRootNodes = new List<TTSceneGraphNode>();

	//=======================================================================================
	// METHODS
	//=======================================================================================

	public List<TTSceneGraphNode> GetSceneGraphRootNodesActive()
	{
		return itsRootNodes.FindAll(theNode => theNode.gameObject.activeSelf);
	}
}
