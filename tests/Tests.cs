/*
 * Tests drive the example host through Program.Run with the same text commands it reads from
 * standard input. Console output is captured in a StringWriter, and each test asserts on the
 * printed RPC calls, GUI lines and object list, and on the static engine state. The constructor
 * resets that state before rebuilding the scene, and each Run call returns only the output of its
 * own commands. Two tests start an external ffplay process and poll the output with WaitFor until
 * its messages appear.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEditor;
using UnityEngine;
using Xunit;

// The engine's state is static: these tests run one at a time, each on a new scene built by the example host.
public class Tests {
	/// <summary>
	/// Holds all the output of one test; Run slices from it.
	/// </summary>
	StringWriter output = new StringWriter();

	public Tests(){
		GameObject.all.Clear();
		PlayerLoop.coroutines.Clear();
		Network.peerType = NetworkPeerType.Disconnected;
		Network.buffer.Clear();
		Screen.showCursor = true;
		Screen.width = 1023; // an odd screen, which ScreenTransfer makes even
		Screen.height = 767;
		// Output is redirected before Build, so whatever Awake and Start print is captured too.
		Console.SetOut(output);
		Program.Build();
	}

	string Text(){
		// Locking Console.Out keeps the read from overlapping with writes that other threads may
		// be making, which matters while WaitFor polls.
		lock (Console.Out) return output.ToString();
	}

	string Run(params string[] lines){
		// If 500 characters were written before, only what follows the 500th is returned.
		var start = Text().Length;
		foreach (var line in lines)
			Program.Run(line);
		return Text().Substring(start);
	}

	/// <summary>
	/// Types the address, clicks the button and runs one frame, returning what that printed.
	/// </summary>
	string Connect() => Run("type 127.0.0.1", "click Client Connect", "frame");

	string Audio(int bytes){
		var file = Path.GetTempFileName();
		// A file of zero bytes of the given length, which the host sends through the ReceiveAudio
		// RPC.
		File.WriteAllBytes(file, new byte[bytes]);
		return Run("audio " + file);
	}

	void WaitFor(string text){
		// Polls up to 100 times at 50 ms, about five seconds, then asserts, so a timeout fails
		// with the expected text.
		for (int i = 0; i < 100 && !Text().Contains(text); i++)
			Thread.Sleep(50);
		Assert.Contains(text, Text());
	}

	[Fact]
	public void ConnectsToTheTypedIPAndDisconnects(){
		Assert.DoesNotContain("IP!", Run("click Client Connect", "frame"));
		Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
		// Sixteen characters are typed, and the assertion expects the connection to use the first
		// fifteen.
		Run("type 127.000.000.0011", "click Client Connect", "frame");
		Assert.Equal(("127.000.000.001", 25000), (Network.address, Network.port));
		// The status label is drawn before the button reports the click, so this frame still shows
		// Connected; the next shows Disconnected.
		Assert.Contains("label: Status: Connected as Client\nbutton: Disconnect", Run("click Disconnect", "frame"));
		Assert.Contains("label: Status: Disconnected", Run("frame"));
	}

	[Fact]
	public void EachULinkComponentGetsItsOwnInspector(){
		Assert.IsType<uLinkNetworkViewEditor>(Editor.CreateEditor(new uLinkNetworkView()));
		Assert.IsType<uLinkServerAuthenticationEditor>(Editor.CreateEditor(new uLinkServerAuthentication()));
		Assert.IsType<uLinkRegisterPrefabsEditor>(Editor.CreateEditor(new uLinkRegisterPrefabs()));
		Assert.IsType<uLinkEnterLicenseKeyEditor>(Editor.CreateEditor(new uLinkEnterLicenseKey()));
		Assert.IsType<uLinkNetworkP2PEditor>(Editor.CreateEditor(new uLinkNetworkP2P()));
		// A component with no editor of its own gets the base Editor.
		Assert.IsType<Editor>(Editor.CreateEditor(new Connector()));
	}

	[Fact]
	public void ClientSendsItsInputToTheServer(){
		var input = Program.player.GetComponent<InputFlow>();
		// Nothing is sent before connecting.
		Assert.DoesNotContain("SendInput", Run("axis Horizontal 0.5", "frame"));
		Connect();
		Input.keysUp.Add("space");
		// Only Update runs and the key is cleared, yet the next frame's RPC still carries "space",
		// so the key is held until it is sent.
		PlayerLoop.Send("Update"); // a frame with no fixed step
		Input.keysUp.Clear();
		var shown = Run("axis Vertical -1", "mouse 10 20 1", "frame");
		Assert.Contains("RPC SendInput(0.5, -1, (10, 20, 0), 1, space)", shown);
		Assert.Contains("label: serverCurrentHInput_0.5\nlabel: serverCurrentVInput_-1\nlabel: mouseButtonDown1\nlabel: mousePosition.x_10\nlabel: mousePosition.y_20", shown);
		Assert.Equal((0.5f, -1f, true, "space"), (input.serverCurrentHInput, input.serverCurrentVInput, input.serverMouseButtonDown, input.clientKeyInput));
		Assert.False(Screen.showCursor);
		Run("mouse 30 40", "frame");
		Assert.Equal((false, "none"), (input.serverMouseButtonDown, input.clientKeyInput));
	}

	[Fact]
	public void ReceivesTheAudioStreamWithFfplayUntilStopped(){
		Connect();
		Assert.Contains("button: StopReceivingAudio", Run("click ReceiveAudio", "frame", "frame"));
		// Assert.Single needs exactly one ffplay process on the machine.
		var ffplay = Assert.Single(Process.GetProcessesByName("ffplay"));
		WaitFor("ffplay version");
		Run("click StopReceivingAudio", "frame");
		Assert.True(ffplay.WaitForExit(5000));
		Assert.Contains("button: ReceiveAudio", Run("frame", "click ReceiveAudio", "frame", "frame"));
		ffplay = Assert.Single(Process.GetProcessesByName("ffplay"));
		PlayerLoop.Send("OnDestroy"); // the game quits
		Assert.True(ffplay.WaitForExit(5000));
	}

	[Fact]
	public void StopsReceivingWhenFfplayEndsByItselfOrIsMissing(){
		Connect();
		Run("click ReceiveAudio", "frame");
		WaitFor("ffplay version");
		Process.GetProcessesByName("ffplay").Single().Kill();
		WaitFor("Error: Exporting exited by force");
		Assert.Contains("button: ReceiveAudio", Run("frame"));

		var path = Application.streamingAssetsPath;
		// A path without ffplay must report the error and leave the ReceiveAudio button in place.
		Application.streamingAssetsPath = "/missing";
		var shown = Run("click ReceiveAudio", "frame");
		Application.streamingAssetsPath = path;
		Assert.Contains("Error: ffplay is located in wrong location", shown);
		Assert.Contains("button: ReceiveAudio", Run("frame"));
	}

	[Fact]
	public void DrawsTheServersScreenAtTheImagesSize(){
		Assert.DoesNotContain("texture", Run("frame"));
		// The odd 1023x767 screen set up in the constructor is drawn at 1022x766.
		Assert.Contains("texture: 1022x766", Connect());
		var data = AppContext.BaseDirectory + "data/";
		Assert.Contains("texture: 320x240", Run("image " + data + "320x240.png", "frame"));
		Assert.Contains("texture: 64x48", Run("image " + data + "64x48.jpg", "frame"));
		// GetTempFileName creates an empty file. The error is logged, and the last good image,
		// 64x48, is still drawn.
		var shown = Run("image " + Path.GetTempFileName(), "frame");
		Assert.Contains("Error: Received bad byte count from network.", shown);
		Assert.Contains("texture: 64x48", shown);
	}

	[Fact]
	public void PlaysAudioSentByRPCOnce500000FloatsAreBuffered(){
		var audio = Program.player.GetComponent<AudioSource>();
		Assert.Equal(44100, AudioSettings.outputSampleRate);
		// 1,200,000 bytes are 300,000 floats at four bytes each. The second call makes 600,000,
		// past 500,000, so play starts with 100,000 left over. The 5.6689 s clip time is 250,000
		// samples at 44,100 Hz.
		Assert.Contains("audiobuffer1: 300000", Audio(1200000));
		Assert.False(audio.isPlaying);
		Assert.Contains("audiobuffer2: 100000cliptime:5.6689", Audio(1200000));
		Assert.True(audio.isPlaying);
		// 290 frames at 0.02 s are 5.8 s, past the 5.6689 s clip, so playing has stopped.
		Assert.Contains("###################False", Run("frame 290"));
		Assert.False(audio.isPlaying);
		Assert.Contains("Error: Received bad byte count from network.", Audio(0));
	}

	[Fact]
	public void SpawnsACarOnConnectAndDestroysItByRPC(){
		Connect();
		var car = GameObject.all.Single(gameObject => gameObject.name == "Car(Clone)").GetComponent<NetworkView>();
		Assert.Contains(Network.buffer, call => call.view == car.viewID);
		// The first destroy sends the RPC and removes the car; the second finds no car, and the
		// flag is still reset.
		var shown = Run("destroy", "frame", "destroy", "frame"); // the second finds the car gone
		Assert.Contains("RPC destroyPlayer", shown);
		Assert.EndsWith("objects: Player\n", shown);
		Assert.DoesNotContain(Network.buffer, call => call.view == car.viewID);
		Assert.False(Program.player.GetComponent<SpawnMulti>().destrPlayer);
	}

	[Fact]
	public void ServerSpawnsACarAndRemovesALeavingPlayersCarsAndCalls(){
		// The server's own player has index 0, so "leave 0" removes the car it spawned along with
		// its buffered calls.
		Assert.EndsWith("objects: Player, Car(Clone)\n", Run("serve", "frame"));
		Assert.EndsWith("objects: Player\n", Run("leave 0", "frame"));
		Assert.Empty(Network.buffer);
	}
}
