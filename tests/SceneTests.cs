/*
 * Tests that drive the example's scene with text commands, such as taps, touches, waits and
 * language changes, and read the results back from the scene's State map, its buttons and
 * TTGlobals. Each test calls Start to set the codec list and a fresh settings file before building
 * a scene. The tests then check codec buttons, saved settings, recorded animations and the UDP
 * strength messages.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Xunit;

/// <summary>
/// The scripts, run through the example's scene. The stand-ins' state is global, so the tests of this
/// one class run one at a time.
/// </summary>
public class SceneTests
{
	/// <summary>
	/// Each call points PLAYERPREFS_FILE at a new empty temp file, so no setting saved by an
	/// earlier test is seen. The codecs argument is a semicolon-separated list of installed codec
	/// names, and an empty list means none are found.
	/// </summary>
	private static Scene Start(string theCodecs = "")
	{
		Environment.SetEnvironmentVariable("AVPRO_VIDEO_CODECS", theCodecs);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.GetTempFileName());
		return Scene.Build();
	}

	private static Scene Do(Scene theScene, params string[] theCommands)
	{
		foreach (string myCommand in theCommands)
		{
			theScene.Command(myCommand);
		}
		return theScene;
	}

	/// <summary>
	/// Returns the names of the buttons currently toggled on, so an assertion can check that
	/// exactly one is on.
	/// </summary>
	private static string[] Toggled(Scene theScene) => theScene.itsButtons.Where(b => b.Value.IsToggled()).Select(b => b.Key).ToArray();

	[Fact]
	public void ChosenCodecAloneIsToggledHandedOnAndStored()
	{
		Scene my = Start("H264;HEVC;MJPEG Compressor;Lagarith Lossless Codec");
		// Each case reads as button, expected capture codec and stored setting, separated by "=".
		// For example, "MJPEG=MJPEG Compressor=MJPEG Compressor" taps MJPEG and expects that full
		// codec name in both places.
		foreach (string myCase in new[] { "Uncompressed=AVI=Uncompressed", "H264=H264=H264", "HEVC=HEVC=HEVC", "MJPEG=MJPEG Compressor=MJPEG Compressor",
			"ProRes422=index 3=ProRes422", "ProRes4444=index 4=ProRes4444", "Lagarith=Lagarith Lossless Codec=Lagarith Lossless Codec",
			"Hap=Hap=Hap" })
		{
			string[] myExpected = myCase.Split('=');
			my.Command("tap " + myExpected[0]);
			Assert.Equal(new[] { myExpected[0] }, Toggled(my));
			Assert.Equal(myExpected[1], my.State()["capture codec"]);
			Assert.Equal(myExpected[2], TTGlobals.GetSettingVideoCodec());
		}
	}

	[Fact]
	public void SavedCodecIsRestoredAfterStartAndOnEnable()
	{
		Do(Start(), "tap Hap");
		// Builds the scene again without Start, so it reads the settings file the first scene
		// saved Hap into.
		Scene my = Scene.Build();
		// Nothing is toggled straight after building; the saved choice only shows after the short
		// wait below.
		Assert.Empty(Toggled(my));
		Do(my, "wait 0.1");
		Assert.Equal(new[] { "Hap" }, Toggled(my));
		Assert.Equal("Hap", my.State()["capture codec"]);
		Do(my, "tap Header");
		// Changes the setting from outside the buttons, so the "codecs" command has to read it
		// again when the menu reopens.
		TTGlobals.SetSettingVideoCodec("Uncompressed");
		Do(my, "codecs");
		Assert.True(my.itsButtons["Uncompressed"].IsToggled());
		Assert.Equal("AVI", my.State()["capture codec"]);
	}

	[Fact]
	public void MissingCodecsDisableTheirButtonsUntilACheckFindsThem()
	{
		// With an empty codec list these taps toggle nothing and store nothing.
		Scene my = Do(Start(), "tap Lagarith", "tap MJPEG");
		Assert.Empty(Toggled(my));
		Assert.Equal("", TTGlobals.GetSettingVideoCodec());
		Assert.Equal("shown", my.State()["text Lagarith_NoCodecText"]);
		Assert.Equal("shown", my.State()["text MJPEG_NoCodecText"]);
		Assert.Equal("hidden", my.State()["button LagarithSettingsButton"]);
		Environment.SetEnvironmentVariable("AVPRO_VIDEO_CODECS", "MJPEG Compressor");
		// Changing the language runs the codec check again, so MJPEG is enabled from the new list.
		Do(my, "language German");
		Assert.True(my.itsButtons["MJPEG"].IsInteractable());
		Assert.False(my.itsButtons["Lagarith"].IsInteractable());
		Assert.Equal("hidden", my.State()["text MJPEG_NoCodecText"]);
		Environment.SetEnvironmentVariable("AVPRO_VIDEO_CODECS", "Lagarith Lossless Codec");
		Do(my, "tap Header", "codecs");
		Assert.True(my.itsButtons["Lagarith"].IsInteractable());
		Assert.False(my.itsButtons["MJPEG"].IsInteractable());
		Assert.Equal("hidden", my.State()["text Lagarith_NoCodecText"]);
		Assert.Equal("shown", my.State()["text MJPEG_NoCodecText"]);
	}

	[Fact]
	public void RepeatedChecksKeepOneMJPEGHandler()
	{
		Scene my = Do(Start("MJPEG Compressor"), "language German", "tap Header", "codecs");
		// Reads the private EventReleased delegate through reflection, because the number of
		// subscribers cannot be seen any other way.
		Delegate myHandlers = (Delegate)typeof(TTGuiButton).GetField("EventReleased", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(my.itsButtons["MJPEG"]);
		Assert.Single(myHandlers.GetInvocationList());
	}

	[Fact]
	public void LagarithSettingsOpenItsCodecConfiguration()
	{
		// Lagarith is second in this list, at zero-based index 1, which matches the expected
		// console text.
		Scene my = Start("H264;Lagarith Lossless Codec");
		StringWriter myOut = new StringWriter();
		Console.SetOut(myOut);
		Do(my, "tap LagarithSettingsButton");
		Assert.Contains("configure video codec 1", myOut.ToString());
	}

	[Fact]
	public void HeaderReturnsToTheVideoSettings()
	{
		Scene my = Do(Start(), "tap Header");
		Assert.Equal("video settings", my.State()["menu open"]);
	}

	[Fact]
	public void CursorFollowsOneFingerOrTheMidpointOfTwo()
	{
		Scene my = Do(Start(), "down 1 600 500");
		// With two fingers down, the cursor sits at their midpoint: (600,500) and (400,300) give
		// (500,400). The two fingers lie on a diagonal, which gives direction components of 0.707.
		Assert.Equal("(600, 500), world (1.146, 1.51, 0), direction (0, 1, 0)", my.State()["cursor"]);
		Do(my, "down 2 400 300");
		Assert.Equal("(500, 400), world (-0.156, 0.208, 0), direction (0.707, 0.707, 0)", my.State()["cursor"]);
	}

	[Fact]
	public void OneFingerRecordsHorizontalOrVerticalOncePerTouch()
	{
		Scene my = Do(Start(), "down 1 500 400", "drag 1 500 430", "up 1");
		Assert.Equal("no animation, strength 0", my.State()["node 1"]);
		// The earlier drag came before "record linear", so it left node 1 unanimated. Here the
		// drag goes 40 right and 20 down, so it is recorded as horizontal.
		Do(my, "record linear", "down 1 500 400", "drag 1 510 410", "drag 1 540 420");
		Assert.Equal("eLinearTransformHorizontal about (0.365, 0.469, 0), strength 0.3", my.State()["node 1"]);
		Do(my, "up 1", "down 1 500 400", "drag 1 500 380", "drag 1 530 380");
		// The direction is fixed by the first movement of each touch, so the later sideways drag
		// stays vertical.
		Assert.StartsWith("eLinearTransformVertical about (-0.156, -0.052, 0)", my.State()["node 1"]);
		Assert.Equal("True", my.State()["pointers active in workspace"]);
		Do(my, "up 1");
		Assert.Equal("False", my.State()["pointers active in workspace"]);
	}

	[Fact]
	public void TwoFingersTurnedOverFiveDegreesRecordARotation()
	{
		// The fingers are 224 apart. Moving one by 10 turns the line by about 2.6 degrees, which
		// is below the threshold.
		Scene my = Do(Start(), "record linear", "down 1 400 384", "down 2 624 384", "drag 2 624 394");
		Assert.Equal("no animation, strength 0", my.State()["node 1"]);
		// Moving by 20 turns the line by about 5.1 degrees, so a rotation is recorded. The two
		// nodes get opposite strengths.
		Do(my, "drag 2 624 404");
		Assert.Equal("eLinearTransformRotation about (-1.458, 0, 0), strength -0.025", my.State()["node 1"]);
		Assert.Equal("eLinearTransformRotation about (-1.458, 0, 0), strength 0.025", my.State()["node 2"]);
		Assert.Equal("inactive, no animation, strength 0", my.State()["node 3"]);
	}

	[Fact]
	public void EachStrengthChangeReachesTheServer()
	{
		using UdpClient myServer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
		myServer.Client.ReceiveTimeout = 5000;
		// Port 0 lets the system choose a free port. The variable is cleared after Start, so
		// scenes built later send nothing.
		Environment.SetEnvironmentVariable("TT_SERVER", "127.0.0.1:" + ((IPEndPoint)myServer.Client.LocalEndPoint).Port);
		Scene my = Start();
		Environment.SetEnvironmentVariable("TT_SERVER", null);
		Do(my, "record linear", "down 1 500 400", "drag 1 520 400", "drag 1 530 400");
		Assert.Equal("eLinearTransformHorizontal about (0.104, 0.208, 0), strength 0.3", my.State()["node 1"]);
		IPEndPoint myFrom = null;
		// Four datagrams are expected, each a node number and a strength. Strengths are rounded to
		// three decimals before comparing.
		string[] myReceived = Enumerable.Range(0, 4).Select(i => Encoding.UTF8.GetString(myServer.Receive(ref myFrom)).Split(' '))
			.Select(m => m[0] + " " + float.Parse(m[1]).ToString("0.###")).ToArray();
		Assert.Equal(new[] { "1 0.2", "2 0.2", "1 0.3", "2 0.3" }, myReceived);
	}

	[Fact]
	public void HudHidesWhileTouchedAndAHeldButtonBlocksTheWorkspace()
	{
		Scene my = Do(Start(), "down 1 500 400");
		Assert.Equal("hidden", my.State()["HUD"]);
		Do(my, "exit 1");
		Assert.Equal("shown", my.State()["HUD"]);
		Do(my, "drag 1 510 400", "up 1");
		Assert.Equal("shown", my.State()["HUD"]);
		// Holding the Cursor button keeps a new touch from hiding the HUD or moving the cursor.
		Do(my, "press Cursor", "down 2 100 100");
		Assert.Equal("shown", my.State()["HUD"]);
		Assert.StartsWith("(510, 400)", my.State()["cursor"]);
		// Releases the button and the finger, leaving no touch or held button active.
		Do(my, "release Cursor", "up 2");
	}
}
