using RenderHeads.Media.AVProMovieCapture;
using UnityEngine;

/// <summary>
/// Hands the codec choice to the AVPro capture component.
/// </summary>
public class TTVideoRecorderAVPro : MonoBehaviour
{
	//=======================================================================================
	// MEMBER VARIABLES
	//=======================================================================================

	[SerializeField] private CaptureBase itsCapture;

	//=======================================================================================
	// METHODS
	//=======================================================================================

	/// <summary>
	/// Records with this codec, by name.
	/// </summary>
	public void SetVideoCodecPriority(string theCodecName)
	{
		itsCapture.VideoCodecPriority = new string[] { theCodecName };
		itsCapture.ForceVideoCodecIndex = -1;
	}

	/// <summary>
	/// Records with the codec of this index.
	/// </summary>
	public void SetVideoCodec(int theIndex)
	{
		itsCapture.ForceVideoCodecIndex = theIndex;
	}
}
