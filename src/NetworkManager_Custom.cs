using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Network manager for the main menu: wires the host and join buttons and chooses how the leave
/// button behaves in game.
/// </summary>
public class NetworkManager_Custom : NetworkManager {
	public static bool singlePlayer = false;
	// Use this for initialization
	public void Start() {
		//get a hnadle to the startHost button on the Main scene (Menu)
		//make sure it has a clearl set of event listeners to make sure they' arenot already set
		SetupMenuSceneButtons();
	}
	public void StartupHost() {
		singlePlayer = false;
		//set singlePlayer false, and startHost
		setPort();
		NetworkManager.singleton.StartHost();
	}
	public void JoinGame() {
		singlePlayer = false;
		//set singlePlayer false, and startClient
		setIPAddress();
		setPort();
		NetworkManager.singleton.StartClient();
	}
	private void setIPAddress() {
		// Whatever text is typed into the field is used as the address as it stands.
		string ipAddress = GameObject.Find("txt_IPAddress").transform.FindChild("Text").GetComponent<Text>().text;
		NetworkManager.singleton.networkAddress = ipAddress;
	}
	private void setPort() {
		// Host and client both use port 7777, so they always agree.
		NetworkManager.singleton.networkPort = 7777;
	}
	void OnLevelWasLoaded(int level) {
		//handle shutting down the networking upon level changes back to menu from the game
		if (level == 0) {
			SetupMenuSceneButtons();
		} else {
			SetupLeaveGameButton();
		}
	}
	void SetupMenuSceneButtons() {
		// Listeners are cleared before adding because this runs again each time the menu loads,
		// which would otherwise stack duplicate handlers.
		GameObject.Find("btn_StartHost").GetComponent<Button>().onClick.RemoveAllListeners();
		GameObject.Find("btn_StartHost").GetComponent<Button>().onClick.AddListener(StartupHost);
		GameObject.Find("btn_JoinGame").GetComponent<Button>().onClick.RemoveAllListeners();
		GameObject.Find("btn_JoinGame").GetComponent<Button>().onClick.AddListener(JoinGame);
	}
	void SetupLeaveGameButton() {
		//if singlePlayer is true, set button's listener to LoadMenu
		//else set it to NetworkManager.singleton.StopHost
		if(singlePlayer) {
			GameObject.Find("btn_LeaveGame").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("btn_LeaveGame").GetComponent<Button>().onClick.AddListener(LoadMenu);
		}
		
		else
		{
			GameObject.Find("btn_LeaveGame").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("btn_LeaveGame").GetComponent<Button>().onClick.AddListener(NetworkManager.singleton.StopHost);
		}
	}
	public void LoadMenu() {
		Application.LoadLevel("Main");
	}
	public void StartSinglePlayer() {
		singlePlayer = true;
		Application.LoadLevel("NetworkLobby");
		var player = (GameObject) GameObject.Instantiate(playerPrefab, transform.position, transform.rotation);
		NetworkServer.Spawn(player);
	}
}
