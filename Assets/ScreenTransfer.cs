/*
 * Fills the client screen with a texture that the server updates through the ReceiveImages RPC,
 * which decodes the received image bytes into it.
 */
using UnityEngine;

public class ScreenTransfer : MonoBehaviour {
	private Texture2D tex;
	private int screenWidth;
	private int screenHeight;
	private Rect _buttonRect;
	void Start () {
		
		screenWidth=Screen.width;
		screenHeight = Screen.height;
		// Odd sizes round down to even, e.g. 1367 x 769 becomes 1366 x 768.
		if(screenWidth%2==1){
			screenWidth--;	
		}
		if(screenHeight%2==1){
			screenHeight--;
		}

		tex = new Texture2D(screenWidth,screenHeight,TextureFormat.RGB24, false);	
		_buttonRect = new Rect(100, 100, 200, 200);	
	}
	
	private void OnGUI(){
		if(Network.isClient){
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),tex);
		}
	}
	
	void Update () {
	
	}
	
	[RPC]
	private void ReceiveImages(byte[] bytes){
		if(bytes.Length<1){
			Debug.LogError("Received bad byte count from network.");
			return;	
		}
		tex.LoadImage(bytes);
	}
	
}
