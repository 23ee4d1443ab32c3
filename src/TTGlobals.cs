using System;
using UnityEngine;

/// <summary>
/// Global settings: the language, whose setting is announced, and the video codec, kept in the
/// PlayerPrefs so a restart restores it.
/// </summary>
public static class TTGlobals
{
	//=======================================================================================
	// MEMBER VARIABLES
	//=======================================================================================

	public static event Action<SystemLanguage> EventLanguageChanged;

	//=======================================================================================
	// METHODS
	//=======================================================================================

	public static void SetSettingLanguage(SystemLanguage theLanguage)
	{
		EventLanguageChanged?.Invoke(theLanguage);
	}

	public static void SetSettingVideoCodec(string theCodec)
	{
		PlayerPrefs.SetString("VideoCodec", theCodec);
	}

	public static string GetSettingVideoCodec()
	{
		return PlayerPrefs.GetString("VideoCodec");
	}
}
