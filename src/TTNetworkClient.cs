using System.Globalization;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

/// <summary>
/// Sends animation changes to the server at itsServerHost and itsServerPort; nothing while no host
/// is set.
/// </summary>
public class TTNetworkClient : MonoBehaviour
{
	//=======================================================================================
	// MEMBER VARIABLES
	//=======================================================================================

	public string itsServerHost = "";
	public int itsServerPort = 0;

	//=======================================================================================
	// METHODS
	//=======================================================================================

	/// <summary>
	/// One UDP datagram: the node's id and its linear strength, "id strength".
	/// </summary>
	public void SendLinearAnimationStrength(TTSceneGraphAnimations theAnimations)
	{
		if (string.IsNullOrEmpty(itsServerHost))
		{
			return;
		}
		string myMessage = string.Format(CultureInfo.InvariantCulture, "{0} {1}", theAnimations.GetNode().GetID(), theAnimations.GetLinearAnimationStrength());
		byte[] myBytes = Encoding.UTF8.GetBytes(myMessage);
		using (UdpClient myClient = new UdpClient())
		{
			myClient.Send(myBytes, myBytes.Length, itsServerHost, itsServerPort);
		}
	}
}
