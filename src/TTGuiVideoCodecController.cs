/*
 * Lets the user pick one video codec for the AVPro recorder from a group of toggle buttons and
 * keeps that choice as a stored setting. StartInternal wires each codec button's release event to
 * a handler. The handler untoggles the other codec buttons, passes the codec to itsAvProManager
 * and saves a name through TTGlobals.SetSettingVideoCodec. LoadSettings reads that name back,
 * toggles the matching button and reapplies the codec. Lagarith and MJPEG buttons are interactable
 * only when CodecManager finds the codec installed, and that check reruns on language change and
 * on every OnEnable.
 */
using System;
using UnityEngine;
using EnumHelper = EnumExtensions.EnumExtensions;
using UnityEngine.EventSystems;
using RenderHeads.Media.AVProMovieCapture;
using TMPro;

public class TTGuiVideoCodecController : TTGuiControl
{
	//=======================================================================================
	// MEMBER VARIABLES
	//=======================================================================================

	[SerializeField] private TTVideoRecorderAVPro itsAvProManager;

	/// <summary>
	/// Fetched in StartInternal and used only to open the video settings menu from the header
	/// button.
	/// </summary>
	private TTGuiMenuManager itsMenuManager;
	private TTData itsData;

	//---------------------------------------------------------------------------------------
	// Button References
	//---------------------------------------------------------------------------------------

	[Header("Button References")]
	public TTGuiButton itsButtonHeader;

	[Header("iOS | macOS | Windows")]
	public TTGuiButton itsButton_H264;
	public TTGuiButton itsButton_HEVC;

	[Header("iOS | macOS")]
	public TTGuiButton itsButtonOS_MJPEG;
	public TMP_Text itsMJPEG_NoCodecText;

	[Header("macOS")]
	public TTGuiButton itsButtonMacOS_ProRes422;
	public TTGuiButton itsButtonMacOS_ProRes4444;

	[Header("Windows")]
	public TTGuiButton itsButtonWindows_Hap;
	public TTGuiButton itsButtonWindows_Uncompressed;
	public TTGuiButton itsButtonWindows_Lagarith;
	public TTGuiButton itsLagarithSettingsButton;
	public TMP_Text itsLagarithText;
	public TMP_Text itsLagarith_NoCodecText;
	private string _defaultLagarithButtonText;

	public TMP_Text itsMJPEGText;
	private string _defaultMJPEGButtonText;

	/// <summary>
	/// Set at the end of LoadSettings. OnEnable runs before Start, so this flag keeps OnEnable from
	/// loading settings until the delayed first load has happened.
	/// </summary>
	private bool _initialized = false;
	/// <summary>
	/// Guards the one-time Lagarith wiring. HandleLagarithCodec runs at start, on every OnEnable
	/// and on every language change, so without this flag each call would add another subscription
	/// and one release would run the handler several times.
	/// </summary>
	private bool _lagarithInitialized = false;
	/// <summary>
	/// Static, so every instance shares it; -1 means the native codec list had no Lagarith entry.
	/// </summary>
	private static int _lagarithCodecIndex;

	//=======================================================================================
	// METHODS
	//=======================================================================================

	//---------------------------------------------------------------------------------------
	// Start Methods and/or Callbacks
	//---------------------------------------------------------------------------------------

	public override void StartInternal()
	{
		base.StartInternal();
		// Removed again in OnDestroy.
		TTGlobals.EventLanguageChanged += HandleLanguageChanged;
		itsData = KGFAccessor.GetObject<TTData>();
		itsMenuManager = KGFAccessor.GetObject<TTGuiMenuManager>();

		//----------------------------------------------------------
		// Header
		//----------------------------------------------------------
		itsButtonHeader.EventReleased += HandleButtonHeaderReleased;

		// Common Codecs
		itsButton_H264.EventReleased += HandleH264Released;
		// These buttons are wired unconditionally here, while MJPEG and Lagarith are wired in
		// their own Handle methods only once their codec is found.
		itsButton_HEVC.EventReleased += HandleHEVCReleased;
		itsButtonMacOS_ProRes422.EventReleased += HandleProRes422Released;
		itsButtonMacOS_ProRes4444.EventReleased += HandleProRes4444Released;
		itsButtonWindows_Hap.EventReleased += HandleHapReleased;
		itsButtonWindows_Uncompressed.EventReleased += HandleUncompressedReleased;

		// Runs the installed-codec checks once at start; OnEnable and HandleLanguageChanged repeat
		// them.
		HandleLagarithCodec();
		HandleMJPEGCodec();
	}

	private void HandleLanguageChanged(SystemLanguage theLanguage)
	{
		HandleLagarithCodec();
		HandleMJPEGCodec();
	}

	private void Start()
	{
		// Invoked by method name after 0.1 s, so renaming LoadSettings would break this call
		// silently.
		Invoke("LoadSettings", 0.1f);
	}

	private void HandleLagarithCodec()
	{
		// The button is always shown; only its interactability depends on the codec being
		// installed.
		itsButtonWindows_Lagarith.gameObject.SetActive(true);
		bool hasCodec = HasCodecInstalled("Lagarith Lossless Codec");
		itsButtonWindows_Lagarith.SetInteractable(hasCodec);
		itsLagarith_NoCodecText.gameObject.SetActive(hasCodec == false);
		// Returning early leaves the handlers unsubscribed and _lagarithInitialized false, so a
		// later call that does find the codec still performs the wiring.
		if (hasCodec == false)
		{
			return;
		}

		if (_lagarithInitialized == false)
		{
			itsButtonWindows_Lagarith.EventReleased += HandleLagarithReleased;

			// The settings button becomes visible only after the codec is found, and it stays
			// visible afterwards.
			itsLagarithSettingsButton.gameObject.SetActive(true);
			itsLagarithSettingsButton.EventTap += HandleLagarithSettingsReleased;
			
			InitLagarithCodecIndex();

			_lagarithInitialized = true;
		}
	}

	private static void InitLagarithCodecIndex()
	{
		int codecCount = NativePlugin.GetVideoCodecCount();

		// Reset to -1 before scanning, so a codec that is no longer listed reads as absent.
		_lagarithCodecIndex = -1;
		// The loop does not break, so the last match wins; if entries 2 and 5 both match, the
		// index becomes 5.
		for (int i = 0; i < codecCount; i++)
		{
			string name = NativePlugin.GetVideoCodecName(i);
			if (name == "Lagarith Lossless Codec")
			{
				_lagarithCodecIndex = i;
			}
		}
	}

	private void HandleLagarithSettingsReleased(object theSender, PointerEventData theData)
	{
		// Skips the native configure call when no Lagarith index was found.
		if (_lagarithCodecIndex != -1)
		{
			NativePlugin.ConfigureVideoCodec(_lagarithCodecIndex);
		}
	}

	/// <summary>
	/// Removes the HandleMJPEGReleased subscription before adding it, so repeat calls keep one.
	/// </summary>
	private void HandleMJPEGCodec()
	{
		// Unlike the Lagarith button, this button's active state is never changed here; only its
		// interactability and the hint text follow the check.
		bool hasCodec = HasCodecInstalled("MJPEG Compressor");
		itsButtonOS_MJPEG.SetInteractable(hasCodec);

		itsMJPEG_NoCodecText.gameObject.SetActive(hasCodec == false);
		if (hasCodec == false)
		{
			return;
		}

		itsButtonOS_MJPEG.EventReleased -= HandleMJPEGReleased;
		itsButtonOS_MJPEG.EventReleased += HandleMJPEGReleased;
	}

	private void HandleButtonHeaderReleased(TTGuiButton theButton, PointerEventData theData)
	{
		itsMenuManager.OpenMenuVideoSettings(true);
	}
	/// <summary>
	/// Each codec handler untoggles the seven other codec buttons, so at most one stays on. None of
	/// them touches the pressed button's own toggle state.
	/// </summary>
	private void HandleH264Released(TTGuiButton theButton, PointerEventData theData)
	{
		itsButton_HEVC.SetToggled(false);
		itsButtonOS_MJPEG.SetToggled(false);
		itsButtonMacOS_ProRes422.SetToggled(false);
		itsButtonMacOS_ProRes4444.SetToggled(false);
		itsButtonWindows_Hap.SetToggled(false);
		itsButtonWindows_Lagarith.SetToggled(false);
		itsButtonWindows_Uncompressed.SetToggled(false);
		// The recorder receives the same name that is stored, and LoadSettings matches it again.
		itsAvProManager.SetVideoCodecPriority("H264");
		TTGlobals.SetSettingVideoCodec("H264");
	}
	private void HandleHEVCReleased(TTGuiButton theButton, PointerEventData theData)
	{
		itsButton_H264.SetToggled(false);
		itsButtonOS_MJPEG.SetToggled(false);
		itsButtonMacOS_ProRes422.SetToggled(false);
		itsButtonMacOS_ProRes4444.SetToggled(false);
		itsButtonWindows_Hap.SetToggled(false);
		itsButtonWindows_Lagarith.SetToggled(false);
		itsButtonWindows_Uncompressed.SetToggled(false);
		itsAvProManager.SetVideoCodecPriority("HEVC");
		TTGlobals.SetSettingVideoCodec("HEVC");
	}
	private void HandleMJPEGReleased(TTGuiButton theButton, PointerEventData theData)
	{
		itsButton_H264.SetToggled(false);
		itsButton_HEVC.SetToggled(false);
		itsButtonMacOS_ProRes422.SetToggled(false);
		itsButtonMacOS_ProRes4444.SetToggled(false);
		itsButtonWindows_Hap.SetToggled(false);
		itsButtonWindows_Lagarith.SetToggled(false);
		itsButtonWindows_Uncompressed.SetToggled(false);
		itsAvProManager.SetVideoCodecPriority("MJPEG Compressor");
		TTGlobals.SetSettingVideoCodec("MJPEG Compressor");
	}
	private void HandleProRes422Released(TTGuiButton theButton, PointerEventData theData)
	{
		itsButton_H264.SetToggled(false);
		itsButton_HEVC.SetToggled(false);
		itsButtonOS_MJPEG.SetToggled(false);
		itsButtonMacOS_ProRes4444.SetToggled(false);
		itsButtonWindows_Hap.SetToggled(false);
		itsButtonWindows_Lagarith.SetToggled(false);
		itsButtonWindows_Uncompressed.SetToggled(false);
		// ProRes is selected by fixed recorder index (3 here, 4 for ProRes4444) rather than by
		// name; LoadSettings uses the same indices, so both places must change together.
		itsAvProManager.SetVideoCodec(3);
		TTGlobals.SetSettingVideoCodec("ProRes422");
	}
	private void HandleProRes4444Released(TTGuiButton theButton, PointerEventData theData)
	{
		itsButton_H264.SetToggled(false);
		itsButton_HEVC.SetToggled(false);
		itsButtonOS_MJPEG.SetToggled(false);
		itsButtonMacOS_ProRes422.SetToggled(false);
		itsButtonWindows_Hap.SetToggled(false);
		itsButtonWindows_Lagarith.SetToggled(false);
		itsButtonWindows_Uncompressed.SetToggled(false);
		itsAvProManager.SetVideoCodec(4);
		TTGlobals.SetSettingVideoCodec("ProRes4444");
	}
	private void HandleHapReleased(TTGuiButton theButton, PointerEventData theData)
	{
		itsButton_H264.SetToggled(false);
		itsButton_HEVC.SetToggled(false);
		itsButtonOS_MJPEG.SetToggled(false);
		itsButtonMacOS_ProRes422.SetToggled(false);
		itsButtonMacOS_ProRes4444.SetToggled(false);
		itsButtonWindows_Lagarith.SetToggled(false);
		itsButtonWindows_Uncompressed.SetToggled(false);
		itsAvProManager.SetVideoCodecPriority("Hap");
		TTGlobals.SetSettingVideoCodec("Hap");
	}
	private void HandleLagarithReleased(TTGuiButton theButton, PointerEventData theData)
	{
		itsButton_H264.SetToggled(false);
		itsButton_HEVC.SetToggled(false);
		itsButtonOS_MJPEG.SetToggled(false);
		itsButtonMacOS_ProRes422.SetToggled(false);
		itsButtonMacOS_ProRes4444.SetToggled(false);
		itsButtonWindows_Hap.SetToggled(false);
		itsButtonWindows_Uncompressed.SetToggled(false);

		itsAvProManager.SetVideoCodecPriority("Lagarith Lossless Codec");
		TTGlobals.SetSettingVideoCodec("Lagarith Lossless Codec");
	}
	private void HandleUncompressedReleased(TTGuiButton theButton, PointerEventData theData)
	{
		itsButton_H264.SetToggled(false);
		itsButton_HEVC.SetToggled(false);
		itsButtonOS_MJPEG.SetToggled(false);
		itsButtonMacOS_ProRes422.SetToggled(false);
		itsButtonMacOS_ProRes4444.SetToggled(false);
		itsButtonWindows_Hap.SetToggled(false);
		itsButtonWindows_Lagarith.SetToggled(false);
		// The recorder is given "AVI" while the stored setting is "Uncompressed"; LoadSettings
		// maps the stored name back to "AVI".
		itsAvProManager.SetVideoCodecPriority("AVI");
		TTGlobals.SetSettingVideoCodec("Uncompressed");
	}

	private bool HasCodecInstalled(String codec)
	{
		// A null result from FindCodec counts as not installed.
		return CodecManager.FindCodec(CodecType.Video, codec) != null;
	}

	//---------------------------------------------------------------------------------------
	// Load Video Settings
	//---------------------------------------------------------------------------------------

	private void LoadSettings()
	{
		// An empty or unknown stored name matches no branch: no button is toggled and the recorder
		// is left as it was, yet _initialized is still set.
		string storedSetting = TTGlobals.GetSettingVideoCodec();
		if (storedSetting == "H264")
		{
			HandleLoadedButton(itsButton_H264);
			itsAvProManager.SetVideoCodecPriority("H264");
		}
		else if(storedSetting == "HEVC")
		{
			HandleLoadedButton(itsButton_HEVC);
			itsAvProManager.SetVideoCodecPriority("HEVC");
		}
		else if (storedSetting == "MJPEG Compressor")
		{
			HandleLoadedButton(itsButtonOS_MJPEG);
			itsAvProManager.SetVideoCodecPriority("MJPEG Compressor");
		}
		else if (storedSetting == "Lagarith Lossless Codec" || storedSetting == "Lagarith")
		{
			HandleLoadedButton(itsButtonWindows_Lagarith);
			itsAvProManager.SetVideoCodecPriority("Lagarith Lossless Codec");
		}
		else if (storedSetting == "ProRes422")
		{
			HandleLoadedButton(itsButtonMacOS_ProRes422);
			itsAvProManager.SetVideoCodec(3);
		}
		else if (storedSetting == "ProRes4444")
		{
			HandleLoadedButton(itsButtonMacOS_ProRes4444);
			itsAvProManager.SetVideoCodec(4);
		}
		else if (storedSetting == "Hap")
		{
			HandleLoadedButton(itsButtonWindows_Hap);
			itsAvProManager.SetVideoCodecPriority("Hap");
		}
		else if (storedSetting == "Uncompressed")
		{
			HandleLoadedButton(itsButtonWindows_Uncompressed);
			itsAvProManager.SetVideoCodecPriority("AVI");
		}


		_initialized = true;
	}
	
	/**
	 * Toggles the button of the saved setting
	 */
	private void HandleLoadedButton(TTGuiButton button)
	{
		// Only turns the given button on; other buttons are never cleared here.
		button.SetToggled(true);
	}

	private void OnEnable()
	{
		if (_initialized)
		{
			// On re-enable, the stored codec is reapplied and its button re-toggled.
			LoadSettings();
		}

		HandleLagarithCodec();
		HandleMJPEGCodec();
	}

	private void OnDestroy()
	{
		// The event is reached through the TTGlobals type, so without this the destroyed
		// controller would stay subscribed.
		TTGlobals.EventLanguageChanged -= HandleLanguageChanged;
	}
}
