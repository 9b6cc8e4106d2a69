using UnityEngine;
public class Connector : MonoBehaviour {
	
	//ip address to connect to
	private string connectionIP = string.Empty;
	//port to connect through. Make sure port is unused before connecting.
	public int connectionPort = 25000;
	
	//Create basic connection UI
	void OnGUI(){
		if (Network.peerType == NetworkPeerType.Disconnected) {
			//Label to show connection status
			GUI.Label (new Rect (10, 10, 300, 20), "Status: Disconnected");
			
			
			//IP address field to specify which server to connect to
			connectionIP = GUI.TextField (new Rect (180, 10, 120, 20), connectionIP, 15);
			
			//Button to attempt to connect to server.
			if (GUI.Button (new Rect (10, 30, 120, 20), "Client Connect")) {
				if (connectionIP.Length != 0) {//如果文本框连接的ip位数不对，则不点击无效
					//Try to connect to the specified IP address with the specified port.
					Network.Connect (connectionIP, connectionPort);
					Debug.Log ("IP!!!!!!!!!!!!!!!" + connectionIP);
				} 
			}
		} else if (Network.peerType == NetworkPeerType.Client) {
			GUI.Label(new Rect(10, 10, 300, 20), "Status: Connected as Client");
			if (GUI.Button(new Rect(10, 30, 120, 20), "Disconnect")){
				//Disconnect the client from the server with a disconnect timeout of 200ms
				Network.Disconnect(200);
			}
		}
		
	}
}
