/*
 * Collects client input and mirrors it onto the server. Each FixedUpdate reads the movement axes,
 * the mouse position, the left button state and the last released key, then sends them by RPC to
 * the server, where SendInput writes them into the public server fields. Update records key
 * releases between sends, and FixedUpdate clears that key after sending it.
 */
using UnityEngine;

public class InputFlow : MonoBehaviour {
    
	//键盘水平鼠标的值
	float lastClientHInput, lastClientVInput;
	public float serverCurrentHInput, serverCurrentVInput;
	
	//鼠标位置
	Vector3 lastClientMousePos;
	Vector3 serverCurrentMousePos;	
	Vector3 mouseInput;
	
	//鼠标点击键
	int MouseButtonDown ;
	public bool serverMouseButtonDown;
	/// <summary>
	/// Holds a released key only until the next send, so the server sees each release in one
	/// packet; "none" means no key.
	/// </summary>
	private string keyPressed="none";
	
	public string clientKeyInput;
	void Awake(){
		
	}
	
	void Start(){
		
	}

	void OnGUI(){
		if(Network.isClient){
			GUI.Label(new Rect(200,200,300,20),"serverCurrentHInput_"+serverCurrentHInput);
			GUI.Label(new Rect(200,240,300,20),"serverCurrentVInput_"+serverCurrentVInput);
			GUI.Label(new Rect(200,280,300,20),"mouseButtonDown"+MouseButtonDown);
			GUI.Label(new Rect(200,320,300,20),"mousePosition.x_"+Input.mousePosition.x);
			GUI.Label(new Rect(200,360,300,20),"mousePosition.y_"+Input.mousePosition.y);
		}
		
	}

	void FixedUpdate() {
		if (Network.isClient) {//如果连接上，则输出水平，和垂直
			float HInput = Input.GetAxis ("Horizontal");//水平，左右
			float VInput = Input.GetAxis ("Vertical");//垂直，上下
			mouseInput = Input.mousePosition;
			if (lastClientHInput != HInput || lastClientVInput != VInput) {
				lastClientHInput = HInput;
				lastClientVInput = VInput;
			}
			if (lastClientMousePos != mouseInput) {
				lastClientMousePos = mouseInput;
			}
			MouseButtonDown= (Input.GetMouseButton(0))?1:0;//zero===left，1===right
			
			// Sent every physics step whether or not values changed; RPCMode.Server targets only
			// the server.
			networkView.RPC("SendInput",RPCMode.Server, HInput, VInput,mouseInput,MouseButtonDown,keyPressed);//远程方法，send
			keyPressed="none";
		}
		
	}

	void Update() {//如果连接上，则隐藏鼠标
		if (Network.isClient) {
			Screen.showCursor = false;//Set whether or not the mouse cursor is visible.
			//KeyDown事件表示按下某个键且没有被释放。如果没有释放，KeyDown事件则只被发送一次。
			//KeyUp事件的含义相反，它表示当释放某个键的时候被运行。
			if(Input.GetKeyUp("escape"))
				keyPressed="escape";
			else if(Input.GetKeyUp("space"))
				keyPressed="space";
		}
	}

	[RPC]
	void SendInput(float HInput,float VInput,Vector3 mouseInput,int mouseDown,string keyPressed){
		serverCurrentHInput = HInput;
		serverCurrentVInput = VInput;
		
		serverCurrentMousePos=mouseInput;
		// Only 1 maps to true, so the 0 sent by the client means the button is released.
		serverMouseButtonDown =(mouseDown==1)?true:false;//成功接收！
		clientKeyInput = keyPressed;
	}
	
	
}
