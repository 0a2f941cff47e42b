/*
 * Starts a local game at once: Awake initialises the transport and starts a host, so server and
 * client run in one process on scene load. When a player joins, OnServerAddPlayer creates
 * playerPrefab at the origin and makes it that connection's player.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class NetworkManager_SinglePlayer : NetworkManager {
	public static bool singlePlayer = false;
	// Use this for initialization
	public void Awake()
	{
		NetworkTransport.Init();
		// Starting the host here in Awake means no menu button is needed to begin the game.
		GetComponent<NetworkManager>().StartHost ();
	}
	public void StartupHost() {
		NetworkManager nm = GetComponent<NetworkManager>();
		singlePlayer = false;
		JoinGame();
	}
	public void JoinGame() {
		NetworkManager nm = GetComponent<NetworkManager>();
		Debug.Log ("JoinGame");
	}
	void OnClientAddPlayer(NetworkMessage netMsg){
		Debug.Log ("Spawning player...");
	}

	public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) {

		var player = (GameObject) GameObject.Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
		// Binds the new object to the connection so it is spawned as that connection's player.
		NetworkServer.AddPlayerForConnection (conn, player, playerControllerId);
	}
	private void setIPAddress() {
		string ipAddress = GameObject.Find("txt_IPAddress").transform.FindChild("Text").GetComponent<Text>().text;
		NetworkManager.singleton.networkAddress = ipAddress;
	}
	private void setPort() {
		NetworkManager.singleton.networkPort = 7777;
	}

	public void OnStartHost()
	{
		Debug.Log ("onStartHost");
	}
}
