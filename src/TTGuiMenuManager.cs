using UnityEngine;

/// <summary>
/// Opens the menus.
/// </summary>
public class TTGuiMenuManager : MonoBehaviour
{
	//=======================================================================================
	// MEMBER VARIABLES
	//=======================================================================================

	public GameObject itsMenuVideoSettings;
	public GameObject itsMenuVideoCodec;

	//=======================================================================================
	// METHODS
	//=======================================================================================

	/// <summary>
	/// Opens the video settings menu, with theCloseOthers in place of the codec panel.
	/// </summary>
	public void OpenMenuVideoSettings(bool theCloseOthers)
	{
		if (theCloseOthers)
		{
			itsMenuVideoCodec.SetActive(false);
		}
		itsMenuVideoSettings.SetActive(true);
	}
}
