using RenderHeads.Media.AVProMovieCapture;
using UnityEngine;

/// <summary>
/// Hands the codec choice to the AVPro capture component: a codec name or a codec index.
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

	public void SetVideoCodecPriority(string theCodecName)
	{
		itsCapture.VideoCodecPriority = new string[] { theCodecName };
		itsCapture.ForceVideoCodecIndex = -1;
	}

	public void SetVideoCodec(int theIndex)
	{
		itsCapture.ForceVideoCodecIndex = theIndex;
	}
}
