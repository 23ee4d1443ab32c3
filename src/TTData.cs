using UnityEngine;

/// <summary>
/// The app's state: the recording status, whether pointers are on the workspace, and the nodes'
/// linear animation strengths.
/// </summary>
public class TTData : MonoBehaviour
{
	//=======================================================================================
	// MEMBER VARIABLES
	//=======================================================================================

	public enum eRecordingAnimationStatus
	{
		eNotRecording,
		eRecordingLinear
	}

	private eRecordingAnimationStatus itsRecordingAnimationStatus = eRecordingAnimationStatus.eNotRecording;
	private bool itsPointersActiveInWorkspace = false;

	//=======================================================================================
	// METHODS
	//=======================================================================================

	public eRecordingAnimationStatus GetRecordingAnimationStatus()
	{
		return itsRecordingAnimationStatus;
	}

	public void SetRecordingAnimationStatus(eRecordingAnimationStatus theStatus)
	{
		itsRecordingAnimationStatus = theStatus;
	}

	public bool GetPointersActiveInWorkspace()
	{
		return itsPointersActiveInWorkspace;
	}

	public void SetPointersActiveInWorkspace(bool theActive)
	{
		itsPointersActiveInWorkspace = theActive;
	}

	public void SetNodeLinearAnimationStrength(int theNodeID, float theStrength)
	{
		foreach (TTSceneGraphNode myNode in KGFAccessor.GetObject<TTSceneGraph>().itsRootNodes)
		{
			if (myNode.GetID() == theNodeID)
			{
				myNode.GetNodeAnimations().SetLinearAnimationStrength(theStrength);
			}
		}
	}
}
