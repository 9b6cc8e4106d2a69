/*
 * Spawns a networked car on the server once it starts and on each client once it connects, and
 * keeps the car's view ID. Setting destrPlayer on the owner destroys that car on all peers through
 * a buffered RPC.
 */
using UnityEngine;

public class SpawnMulti : MonoBehaviour {
    private Transform myTransform;
    public Transform carPrefab;
    private NetworkViewID carID;

    public bool destrPlayer = false;
	// Update is called once per frame
	void Update () {
	    // Repeats each frame until destroyPlayer, which AllBuffered also runs locally, clears the
	    // flag.
	    if(networkView.isMine && destrPlayer)
        {
            networkView.RPC("destroyPlayer", RPCMode.AllBuffered, carID);
        }
	}
    //服务器初始化后执行
    void OnServerInitialized()
    {
        SpawnPlayer();
    }
    //连接上之后执行
    void OnConnectedToServer()
    {
        SpawnPlayer();
    }
    //生成玩家
    void SpawnPlayer()
    {
        myTransform = (Transform)Network.Instantiate(carPrefab, transform.position, transform.rotation, 0);
        carID = myTransform.networkView.viewID;//控制这个物体的viewID
    }
    //玩家们和服务器断开连接后，调用此方法
    void OnPlayerDisconnected(NetworkPlayer player)
    {
        Network.RemoveRPCs(player);//Removes all RPC calls that the player has sent.
        Network.DestroyPlayerObjects(player);//摧毁此玩家所有的物体
    }

    [RPC]
    void destroyPlayer(NetworkViewID netID)
    {
        Debug.Log("@!@!@!#!@#@#!");
        // Looked up before the RPCs are removed, so a missing view is skipped instead of
        // destroyed.
        NetworkView result = NetworkView.Find(netID);

        //Network.RemoveRPCs对一个指定的视图编号移除所有RPC缓冲消息
        Network.RemoveRPCs(netID);
        //销毁这个物体
        if (result != null)
            Destroy(result.transform.gameObject);

        destrPlayer = false;

    }

}
