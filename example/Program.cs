// The example host: does the engine's part. It builds the scene, runs the player loop and takes one
// command a line from standard input for the user's input and the server's messages (see README.md).
using System;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;

public static class Program {
	public static GameObject player;

	public static void Main(){
		Build();
		// The loop ends when standard input ends. A failing command is logged through
		// Debug.LogError and the next line is still read. GetBaseException gives the innermost
		// exception's message, not the TargetInvocationException wrapper that reflection calls
		// such as SendMessage and RPC throw.
		for (string line; (line = Console.ReadLine()) != null;)
			try {
				Run(line);
			} catch (Exception e) {
				Debug.LogError(e.GetBaseException().Message);
			}
		PlayerLoop.Send("OnDestroy"); // the game quits: the engine destroys the scene
	}

	public static void Build(){
		player = new GameObject("Player");
		player.AddComponent<NetworkView>();
		player.AddComponent<AudioSource>();
		player.AddComponent<Connector>();
		player.AddComponent<InputFlow>();
		player.AddComponent<ReceiveAudio>();
		player.AddComponent<ScreenTransfer>();
		player.AddComponent<SendAudio>();
		var car = new GameObject("Car");
		// Taking the car out of GameObject.all makes it a prefab only. PlayerLoop.Send never
		// reaches it, and it never appears in the "objects:" list. SpawnMulti gets its transform
		// to clone.
		GameObject.all.Remove(car);
		player.AddComponent<SpawnMulti>().carPrefab = car.transform;
		// Awake and Start are sent only once every component is on the player, so each of them can
		// find the others.
		PlayerLoop.Start();
	}

	public static void Run(string line){
		// Splitting at the first space only separates the command from the rest. For example,
		// "mouse 10 20 1" gives command "mouse", text "10 20 1" and words 10, 20 and 1. A bare
		// "frame" gives text "".
		var command = line.Split(' ', 2);
		var text = command.Length > 1 ? command[1] : "";
		var words = text.Split(' ');
		switch (command[0]){
		case "type": GUI.typed = text; break;
		case "click": GUI.clicked = text; break;
		case "axis": Input.axes[words[0]] = float.Parse(words[1]); break;
		case "mouse":
			Input.mousePosition = new Vector3(float.Parse(words[0]), float.Parse(words[1]), 0);
			// The left button counts as down only when a third word is "1", so "mouse 30 40"
			// releases it.
			Input.mouseButtons[0] = words.Length > 2 && words[2] == "1";
			break;
		case "key": Input.keysUp.Add(text); break;
		case "frame":
			// A bare "frame" runs one frame and "frame 290" runs 290. Only the GUI lines of the
			// last frame are printed, since each frame clears them first.
			for (int n = text == "" ? 1 : int.Parse(text); n > 0; n--)
				PlayerLoop.Frame();
			GUI.drawn.ForEach(Console.WriteLine);
			Console.WriteLine("objects: " + string.Join(", ", GameObject.all.Select(gameObject => gameObject.name)));
			break;
		case "serve":
			Network.peerType = NetworkPeerType.Server;
			PlayerLoop.Send("OnServerInitialized");
			break;
		case "leave": PlayerLoop.Send("OnPlayerDisconnected", new NetworkPlayer(int.Parse(text))); break;
		case "destroy": player.GetComponent<SpawnMulti>().destrPlayer = true; break;
		// Sends the file's bytes as an RPC through the player's own NetworkView.
		case "image": player.GetComponent<NetworkView>().RPC("ReceiveImages", RPCMode.Others, File.ReadAllBytes(text)); break;
		case "audio": player.GetComponent<NetworkView>().RPC("ReceiveAudio", RPCMode.Others, File.ReadAllBytes(text), true); break;
		case "inspect":
			var type = typeof(Program).Assembly.GetType(text);
			// Looks the type up by name in this assembly and prints the class of the editor that
			// CreateEditor picks for a new instance of it.
			Console.WriteLine(type == null ? "no component " + text : Editor.CreateEditor((UnityEngine.Object)Activator.CreateInstance(type)).GetType().Name);
			break;
		default: Console.WriteLine("unknown command: " + line); break;
		}
	}
}
