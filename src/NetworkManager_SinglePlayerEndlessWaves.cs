/*
 * Starts a host as soon as the scene loads: Awake initialises the transport, then starts server
 * and client together in one process. Each joining player gets a fresh playerPrefab at the world
 * origin, which AddPlayerForConnection registers as its player.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class NetworkManager_SinglePlayerEndlessWaves : NetworkManager {
	public static bool singlePlayer = false;
	// Use this for initialization
	public void Awake()
	{
		NetworkTransport.Init();
		// Runs in Awake, so hosting begins before any Start methods in the scene.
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
		// Registers the new object as the player for this connection and controller id.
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
