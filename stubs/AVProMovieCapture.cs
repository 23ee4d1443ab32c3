// Stand-in for AVPro Movie Capture: the codec list and the capture component. The installed video
// codecs come from AVPRO_VIDEO_CODECS, their names in order, separated by ';' (none when unset).
using System;
using System.Linq;
using UnityEngine;

namespace RenderHeads.Media.AVProMovieCapture
{
	public enum CodecType { Video, Audio }

	public class Codec { }

	public static class NativePlugin
	{
		internal static string[] VideoCodecs => (Environment.GetEnvironmentVariable("AVPRO_VIDEO_CODECS") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries);

		public static int GetVideoCodecCount() => VideoCodecs.Length;

		public static string GetVideoCodecName(int index) => VideoCodecs[index];

		/// <summary>There is no codec dialog here: it says which one it would open.</summary>
		public static void ConfigureVideoCodec(int index) => Console.WriteLine($"configure video codec {index}: the settings dialog of {VideoCodecs[index]} opens");
	}

	public static class CodecManager
	{
		public static Codec FindCodec(CodecType codecType, string name)
		{
			return codecType == CodecType.Video && NativePlugin.VideoCodecs.Contains(name) ? new Codec() : null;
		}
	}

	/// <summary>The capture component: it records with the first codec of the priority list that is
	/// installed, unless a codec index is forced (not -1).</summary>
	public class CaptureBase : MonoBehaviour
	{
		public string[] VideoCodecPriority = new string[0];
		public int ForceVideoCodecIndex = -1;
	}
}
