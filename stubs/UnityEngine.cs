// Stand-in for the Unity engine, which can't be had here: objects and components, the player loop,
// GUI recorded as text, input and screen set by the host, textures decoded with StbImageSharp,
// audio clips without a sound device, and networking as a loopback with every peer in this process.
// All state is static so that the host (example/Program.cs) and the tests can set and read it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StbImageSharp;

namespace UnityEngine {
	public class Object {
		public string name;
		/// <summary>
		/// Unlike Unity, which destroys at the end of the frame and also removes components, this
		/// stub removes a GameObject from the scene at once and does nothing for a component.
		/// </summary>
		public static void Destroy(Object obj){ GameObject.all.Remove(obj as GameObject); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public NetworkView networkView => gameObject.GetComponent<NetworkView>();
		public AudioSource audio => gameObject.GetComponent<AudioSource>();
	}

	public class MonoBehaviour : Component {
		public void StartCoroutine(IEnumerator routine){
			if (routine.MoveNext())
				PlayerLoop.coroutines.Add(routine);
		}
		public static void print(object message){ Debug.Log(message); }
	}

	public class GameObject : Object {
		public static List<GameObject> all = new();
		public List<Component> components = new();
		public Transform transform;

		public GameObject(string name){
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}
		public T AddComponent<T>() where T : Component, new(){
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		// Calls the method of that name, of any visibility, on every component that has one.
		public void SendMessage(string methodName, object value = null){
			foreach (var component in components.ToArray()){
				var method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
			}
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation;
	}

	public record struct Vector3(float x, float y, float z) {
		public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
	}
	public record struct Quaternion(float x, float y, float z, float w);
	public record struct Rect(float x, float y, float width, float height);

	// The host's side of the engine: starts the scene and runs one frame at a time.
	public static class PlayerLoop {
		public static List<IEnumerator> coroutines = new();

		public static void Send(string message, object value = null){
			foreach (var gameObject in GameObject.all.ToArray())
				gameObject.SendMessage(message, value);
		}
		public static void Start(){
			Send("Awake");
			Send("Start");
		}
		public static void Frame(){
			Send("FixedUpdate");
			Send("Update");
			foreach (var routine in coroutines.ToArray())
				if ((routine.Current is not WaitForSeconds wait || Time.time > wait.until) && !routine.MoveNext())
					coroutines.Remove(routine);
			GUI.drawn.Clear();
			Send("OnGUI");
			GUI.typed = GUI.clicked = null;
			Input.keysUp.Clear();
			Time.time += 0.02f;
		}
	}

	public class WaitForSeconds {
		public float until;
		public WaitForSeconds(float seconds){ until = Time.time + seconds; }
	}

	public static class Time {
		public static float time;
	}

	public static class GUI {
		public static List<string> drawn = new();
		public static string typed, clicked;

		public static void Label(Rect position, string text){ drawn.Add("label: " + text); }
		public static string TextField(Rect position, string text, int maxLength){
			text = typed ?? text;
			text = text.Substring(0, Math.Min(text.Length, maxLength));
			drawn.Add("field: " + text);
			return text;
		}
		public static bool Button(Rect position, string text){
			drawn.Add("button: " + text);
			return text == clicked;
		}
		public static void DrawTexture(Rect position, Texture2D image){ drawn.Add("texture: " + image.width + "x" + image.height); }
	}

	public static class Input {
		public static Dictionary<string, float> axes = new();
		public static Vector3 mousePosition;
		public static bool[] mouseButtons = new bool[3];
		public static HashSet<string> keysUp = new();

		public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
		public static bool GetMouseButton(int button) => mouseButtons[button];
		public static bool GetKeyUp(string name) => keysUp.Contains(name);
	}

	public static class Screen {
		public static int width = 1024, height = 768;
		public static bool showCursor = true;
	}

	public static class Debug {
		public static void Log(object message){ Console.WriteLine(message); }
		public static void LogError(object message){ Console.WriteLine("Error: " + message); }
	}

	public static class Application {
		public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
	}

	public enum TextureFormat { RGB24 }

	public class Texture2D : Object {
		public int width, height;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap){
			this.width = width;
			this.height = height;
		}
		/// <summary>
		/// Only the image's size is kept; unlike Unity, no pixels are stored.
		/// </summary>
		public bool LoadImage(byte[] data){
			try {
				var image = ImageResult.FromMemory(data);
				width = image.Width;
				height = image.Height;
				return true;
			} catch (Exception) {
				return false;
			}
		}
	}

	public static class AudioSettings {
		public static int outputSampleRate = 48000;
	}

	public class AudioClip : Object {
		public float[] data;
		public int samples, frequency;
		public float length => (float)samples / frequency;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream){
			return new AudioClip { name = name, data = new float[lengthSamples * channels], samples = lengthSamples, frequency = frequency };
		}
		public void SetData(float[] data, int offsetSamples){ Array.Copy(data, 0, this.data, offsetSamples, data.Length); }
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public bool isPlaying;

		/// <summary>
		/// Nothing is played, and unlike Unity, isPlaying stays true after the clip ends until
		/// Pause.
		/// </summary>
		public void Play(){ isPlaying = true; }
		public void Pause(){ isPlaying = false; }
	}

	public enum NetworkPeerType { Disconnected, Server, Client }
	public enum RPCMode { Server, Others, AllBuffered }
	public record struct NetworkViewID(int id);
	public record struct NetworkPlayer(int index);
	public class RPC : Attribute {}

	public static class Network {
		public static NetworkPeerType peerType;
		public static bool isClient => peerType == NetworkPeerType.Client;
		public static NetworkPlayer player;
		public static string address;
		public static int port;
		// Buffered calls and, as in the engine, network instantiations, kept for later players until RemoveRPCs.
		public static List<(NetworkViewID view, NetworkPlayer sender, string name)> buffer = new();
		static int lastViewID;

		public static NetworkViewID AllocateViewID() => new NetworkViewID(++lastViewID);
		public static void Connect(string IP, int remotePort){
			address = IP;
			port = remotePort;
			peerType = NetworkPeerType.Client;
			PlayerLoop.Send("OnConnectedToServer");
		}
		public static void Disconnect(int timeout){ peerType = NetworkPeerType.Disconnected; }
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group){
			// Unlike Unity, the clone copies none of the prefab's components; it gets only a
			// Transform and a new NetworkView.
			var clone = new GameObject(((Component)prefab).gameObject.name + "(Clone)");
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			var view = clone.AddComponent<NetworkView>();
			view.owner = player;
			view.instantiated = true;
			buffer.Add((view.viewID, player, "Instantiate"));
			return clone.transform;
		}
		public static void RemoveRPCs(NetworkPlayer player){ buffer.RemoveAll(call => call.sender == player); }
		public static void RemoveRPCs(NetworkViewID viewID){ buffer.RemoveAll(call => call.view == viewID); }
		public static void DestroyPlayerObjects(NetworkPlayer player){
			GameObject.all.RemoveAll(gameObject => gameObject.GetComponent<NetworkView>() is { instantiated: true } view && view.owner == player);
		}
	}

	public class NetworkView : Component {
		public NetworkViewID viewID = Network.AllocateViewID();
		public NetworkPlayer owner;
		public bool instantiated;
		public bool isMine => owner == Network.player;

		public static NetworkView Find(NetworkViewID viewID){
			return GameObject.all.Select(gameObject => gameObject.GetComponent<NetworkView>()).FirstOrDefault(view => view?.viewID == viewID);
		}
		/// <summary>
		/// Unlike Unity, every mode, including Others, invokes the method on the caller's own
		/// object and on no other.
		/// </summary>
		public void RPC(string name, RPCMode mode, params object[] args){
			Debug.Log("RPC " + name + "(" + string.Join(", ", args) + ")");
			if (mode == RPCMode.AllBuffered)
				Network.buffer.Add((viewID, Network.player, name));
			foreach (var component in gameObject.components){
				var method = component.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null && method.IsDefined(typeof(RPC)))
					method.Invoke(component, args);
			}
		}
	}
}
