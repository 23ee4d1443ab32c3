// The start. It plays the engine's part and no more: it builds the scene in code as a Unity scene
// would hold it, then reads one command a line, turns it into touches, taps or passing time, runs a
// frame and prints what changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using RenderHeads.Media.AVProMovieCapture;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class Scene
{
	public TTData itsData;
	public TTSceneGraph itsSceneGraph;
	public CaptureBase itsCapture;
	public TTGuiMenuManager itsMenuManager;
	public TTGuiWorkspace itsWorkspace;
	public TTGuiHUD itsHUD;
	public TTGuiVideoCodecController itsCodecPanel;
	public Dictionary<string, TTGuiButton> itsButtons = new Dictionary<string, TTGuiButton>();
	public Dictionary<string, TMP_Text> itsTexts = new Dictionary<string, TMP_Text>();
	private Dictionary<int, Vector2> itsPointers = new Dictionary<int, Vector2>();

	private static T Add<T>(string theName, Transform theParent = null) where T : Component, new()
	{
		GameObject myObject = new GameObject(theName);
		if (theParent != null)
		{
			myObject.AddComponent<RectTransform>().parent = theParent;
		}
		return myObject.AddComponent<T>();
	}

	/// <summary>
	/// Builds the scene, fills its serialized fields and runs the first frame.
	/// </summary>
	public static Scene Build()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		Scene my = new Scene();
		my.itsData = Add<TTData>("Data");
		Add<TTAnimationManager>("AnimationManager");
		TTNetworkClient myClient = Add<TTNetworkClient>("NetworkClient");
		string[] myServer = (Environment.GetEnvironmentVariable("TT_SERVER") ?? "").Split(':');
		if (myServer.Length == 2)
		{
			myClient.itsServerHost = myServer[0];
			myClient.itsServerPort = int.Parse(myServer[1]);
		}
		TTCamera myCamera = Add<TTCamera>("CameraGraphics");
		myCamera.gameObject.AddComponent<Camera>();
		Add<TTCameraManager>("CameraManager").itsCameraGraphics = myCamera;
		my.itsSceneGraph = Add<TTSceneGraph>("SceneGraph");
		for (int i = 1; i <= 3; i++)
		{
			TTSceneGraphNode myNode = Add<TTSceneGraphNode>("Node" + i);
			myNode.itsID = i;
			myNode.itsIsFlipped = i == 2;
			myNode.gameObject.AddComponent<TTSceneGraphAnimations>();
			myNode.gameObject.SetActive(i != 3);
			my.itsSceneGraph.itsRootNodes.Add(myNode);
		}
		my.itsCapture = Add<CaptureBase>("Capture");
		TTVideoRecorderAVPro myRecorder = my.itsCapture.gameObject.AddComponent<TTVideoRecorderAVPro>();
		Engine.SetField(myRecorder, "itsCapture", my.itsCapture);

		RectTransform myCanvas = new GameObject("Canvas").AddComponent<RectTransform>();
		myCanvas.rect = new Rect(0, 0, 1024, 768);
		my.itsWorkspace = Add<TTGuiWorkspace>("Workspace", myCanvas);
		RectTransform myWorkspaceRect = my.itsWorkspace.GetRectTransform();
		myWorkspaceRect.anchoredPosition = new Vector2(512, 384);
		myWorkspaceRect.rect = new Rect(-512, -384, 1024, 768);
		my.itsWorkspace.itsCursor = my.itsButtons["Cursor"] = Add<TTGuiButton>("Cursor", myWorkspaceRect);
		my.itsHUD = Add<TTGuiHUD>("HUD", myCanvas);

		my.itsCodecPanel = Add<TTGuiVideoCodecController>("VideoCodec", myCanvas);
		Engine.SetField(my.itsCodecPanel, "itsAvProManager", myRecorder);
		foreach (FieldInfo myField in typeof(TTGuiVideoCodecController).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			string myName = Regex.Replace(myField.Name, "^its(Button(OS|MacOS|Windows)?_?)?", "");
			Component myControl;
			if (myField.FieldType == typeof(TTGuiButton))
			{
				TTGuiButton myButton = my.itsButtons[myName] = Add<TTGuiButton>(myName, my.itsCodecPanel.transform);
				myButton.itsIsToggle = myName != "Header" && !myName.Contains("Settings");
				myControl = myButton;
			}
			else
			{
				myControl = my.itsTexts[myName] = Add<TMP_Text>(myName, my.itsCodecPanel.transform);
			}
			myField.SetValue(my.itsCodecPanel, myControl);
			myControl.gameObject.SetActive(!myName.Contains("NoCodec") && !myName.Contains("Settings"));
		}
		my.itsMenuManager = Add<TTGuiMenuManager>("MenuManager");
		my.itsMenuManager.itsMenuVideoCodec = my.itsCodecPanel.gameObject;
		my.itsMenuManager.itsMenuVideoSettings = new GameObject("VideoSettings") { activeSelf = false };
		Engine.RunFrame();
		return my;
	}

	/// <summary>
	/// Runs one command, then a frame.
	/// </summary>
	public void Command(string theLine)
	{
		string[] my = theLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (my[0])
		{
			case "tap":
				Press(my[1]);
				itsButtons[my[1]].OnPointerUp(new PointerEventData());
				break;
			case "press":
				Press(my[1]);
				break;
			case "release":
				itsButtons[my[1]].OnPointerUp(new PointerEventData());
				break;
			case "down":
			case "drag":
			case "up":
				Pointer(my[0], int.Parse(my[1]), my.Length > 3 ? new Vector2(float.Parse(my[2]), float.Parse(my[3])) : itsPointers[int.Parse(my[1])]);
				break;
			case "exit":
				itsWorkspace.OnPointerExit(new PointerEventData { pointerId = int.Parse(my[1]) });
				break;
			case "wait":
				Engine.Run(double.Parse(my[1]));
				break;
			case "record":
				itsData.SetRecordingAnimationStatus(my[1] == "linear" ? TTData.eRecordingAnimationStatus.eRecordingLinear : TTData.eRecordingAnimationStatus.eNotRecording);
				break;
			case "language":
				TTGlobals.SetSettingLanguage(Enum.Parse<SystemLanguage>(my[1], true));
				break;
			case "codecs":
				itsMenuManager.itsMenuVideoSettings.SetActive(false);
				itsCodecPanel.gameObject.SetActive(true);
				break;
			default:
				throw new ArgumentException("unknown command " + my[0]);
		}
		Engine.RunFrame();
	}

	/// <summary>
	/// A button is pressed only where it shows: it and its panel active.
	/// </summary>
	private void Press(string theName)
	{
		TTGuiButton myButton = itsButtons[theName];
		if (!myButton.gameObject.activeSelf || !myButton.transform.parent.gameObject.activeSelf)
		{
			throw new ArgumentException(theName + " is hidden");
		}
		myButton.OnPointerDown(new PointerEventData());
	}

	private void Pointer(string theKind, int theID, Vector2 thePosition)
	{
		PointerEventData myData = new PointerEventData { pointerId = theID, position = thePosition };
		myData.delta = itsPointers.ContainsKey(theID) ? thePosition - itsPointers[theID] : Vector2.zero;
		itsPointers[theID] = thePosition;
		if (theKind == "down")
		{
			itsWorkspace.OnPointerDown(myData);
		}
		else if (theKind == "drag")
		{
			itsWorkspace.OnDrag(myData);
		}
		else
		{
			itsPointers.Remove(theID);
			itsWorkspace.OnPointerUp(myData);
		}
	}

	public SortedDictionary<string, string> State()
	{
		SortedDictionary<string, string> my = new SortedDictionary<string, string>();
		foreach (KeyValuePair<string, TTGuiButton> myButton in itsButtons)
		{
			my["button " + myButton.Key] = (myButton.Value.gameObject.activeSelf ? "shown" : "hidden")
				+ (myButton.Value.IsInteractable() ? "" : ", not interactable") + (myButton.Value.IsToggled() ? ", toggled" : "");
		}
		foreach (KeyValuePair<string, TMP_Text> myText in itsTexts)
		{
			my["text " + myText.Key] = myText.Value.gameObject.activeSelf ? "shown" : "hidden";
		}
		my["setting video codec"] = TTGlobals.GetSettingVideoCodec();
		my["capture codec"] = itsCapture.ForceVideoCodecIndex >= 0 ? "index " + itsCapture.ForceVideoCodecIndex : string.Join(", ", itsCapture.VideoCodecPriority);
		my["menu open"] = itsMenuManager.itsMenuVideoSettings.activeSelf ? "video settings" : itsCodecPanel.gameObject.activeSelf ? "video codec" : "none";
		my["cursor"] = itsWorkspace.itsCursor.GetRectTransform().anchoredPosition + ", world " + itsWorkspace.GetCursorPosition() + ", direction " + itsWorkspace.GetDirectionBetweenTwoPointers();
		my["recording"] = itsData.GetRecordingAnimationStatus().ToString();
		my["pointers active in workspace"] = itsData.GetPointersActiveInWorkspace().ToString();
		foreach (TTSceneGraphNode myNode in itsSceneGraph.itsRootNodes)
		{
			TTAnimation myAnimation = myNode.GetNodeAnimations().GetLinearAnimation();
			my["node " + myNode.GetID()] = (myNode.gameObject.activeSelf ? "" : "inactive, ") + (myAnimation == null ? "no animation" : myAnimation.itsAnimationType + " about " + myAnimation.itsPivot)
				+ ", strength " + myNode.GetNodeAnimations().GetLinearAnimationStrength().ToString("0.###");
		}
		my["HUD"] = itsHUD.gameObject.activeSelf ? "shown" : "hidden";
		return my;
	}

	/// <summary>
	/// Starts the scene, lets the saved codec be restored, then prints the state and, after each
	/// command, what changed.
	/// </summary>
	public static void Main()
	{
		Scene myScene = Build();
		Engine.Run(0.2);
		SortedDictionary<string, string> myShown = new SortedDictionary<string, string>();
		for (string myLine = ""; myLine != null; myLine = Console.ReadLine())
		{
			if (myLine.Trim() != "")
			{
				Console.WriteLine("-- " + myLine);
				try
				{
					myScene.Command(myLine);
				}
				catch (Exception myException)
				{
					Console.WriteLine("not done: " + myException.Message);
				}
			}
			SortedDictionary<string, string> myState = myScene.State();
			foreach (KeyValuePair<string, string> myEntry in myState)
			{
				if (!myShown.TryGetValue(myEntry.Key, out string myValue) || myValue != myEntry.Value)
				{
					Console.WriteLine(myEntry.Key + ": " + myEntry.Value);
				}
			}
			myShown = myState;
		}
	}
}
