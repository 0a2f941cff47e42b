// Stand-in for Unity's networking (UNet, UnityEngine.Networking) and the network lobby sample
// (UnityStandardAssets.Network.LobbyManager), written for this project. Everything runs in one
// process: StartHost makes this process server and client and adds the local player; a second
// player joins a running host through the host control NetworkServer.JoinSecondPlayer; StartClient
// with no host in this process fails as a connection that nobody answers. SyncVar, Command and
// ClientRpc carry no behaviour: the game calls Cmd_ and Rpc_ methods directly.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SyncVarAttribute : Attribute
	{
		public string hook;
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class CommandAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Method)]
	public class ClientRpcAttribute : Attribute { }

	public struct NetworkInstanceId
	{
		internal uint value;
		internal NetworkInstanceId(uint value) { this.value = value; }
		public override string ToString() { return value.ToString(); }
	}

	public class NetworkConnection
	{
		internal int connectionId;
		internal NetworkConnection(int id) { connectionId = id; }
	}

	public class NetworkMessage { }

	public class NetworkClient
	{
		public static bool active { get; internal set; }
	}

	public static class NetworkTransport
	{
		internal static bool initialized;
		public static void Init() { initialized = true; }
		public static void Shutdown() { initialized = false; }
	}

	public class NetworkIdentity : MonoBehaviour
	{
		internal bool spawned;
		internal bool localPlayer;
		internal NetworkConnection owner;
		public NetworkInstanceId netId { get; internal set; }
	}

	public class NetworkAnimator : MonoBehaviour { }

	public class NetworkBehaviour : MonoBehaviour
	{
		NetworkIdentity identity
		{
			get
			{
				NetworkIdentity id = GetComponent<NetworkIdentity>();
				return id != null ? id : gameObject.AddComponent<NetworkIdentity>();
			}
		}

		public bool isServer { get { return NetworkServer.active && identity.spawned; } }
		public bool isLocalPlayer { get { return NetworkClient.active && identity.localPlayer; } }
		public NetworkInstanceId netId { get { return identity.netId; } }
	}

	public static class ClientScene
	{
		public static GameObject FindLocalObject(NetworkInstanceId netId)
		{
			GameObject go;
			return NetworkServer.objects.TryGetValue(netId.value, out go) && go != null ? go : null;
		}
	}

	public static class NetworkServer
	{
		internal static readonly Dictionary<uint, GameObject> objects = new Dictionary<uint, GameObject>();
		static uint lastId;
		static int lastConnection;
		internal static NetworkManager host;

		static NetworkServer()
		{
			EngineHost.reset += () =>
			{
				objects.Clear();
				lastId = 0;
				lastConnection = 0;
				host = null;
				active = false;
				NetworkClient.active = false;
				NetworkManager.singleton = null;
			};
			// As UNet does, a host that loads a scene spawns the scene's own networked objects.
			EngineHost.sceneLoaded += () =>
			{
				if(!active) return;
				SpawnSceneObjects();
				if(host != null && host.addPlayerAfterLoad)
				{
					host.addPlayerAfterLoad = false;
					host.OnServerAddPlayer(Connect(), 0);
				}
			};
		}

		public static bool active { get; internal set; }

		internal static void SpawnSceneObjects()
		{
			foreach(NetworkIdentity id in (NetworkIdentity[])Object.FindObjectsOfType(typeof(NetworkIdentity)))
				if(!id.spawned) Spawn(id.gameObject);
		}

		public static bool Spawn(GameObject obj)
		{
			if(!active)
			{
				Debug.LogError("SpawnObject for " + obj.name + ": NetworkServer is not active. Cannot spawn objects without an active server.");
				return false;
			}
			NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
			if(id == null) id = obj.AddComponent<NetworkIdentity>();
			if(id.spawned) return true;
			id.netId = new NetworkInstanceId(++lastId);
			id.spawned = true;
			objects[lastId] = obj;
			return true;
		}

		public static void Destroy(GameObject obj)
		{
			NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
			if(id != null) objects.Remove(id.netId.value);
			Object.Destroy(obj);
		}

		public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			if(!Spawn(player)) return false;
			NetworkIdentity id = player.GetComponent<NetworkIdentity>();
			id.owner = conn;
			id.localPlayer = conn.connectionId == 0;
			return true;
		}

		internal static NetworkConnection Connect() { return new NetworkConnection(lastConnection++); }

		internal static void Stop()
		{
			active = false;
			NetworkClient.active = false;
			objects.Clear();
			lastConnection = 0;
			host = null;
		}

		/// <summary>The host control: a second player's client connects to the running host and is given its player.</summary>
		public static bool JoinSecondPlayer()
		{
			if(!active || host == null)
			{
				Debug.LogError("No host is running to join.");
				return false;
			}
			host.OnServerAddPlayer(Connect(), 0);
			return true;
		}
	}

	public class NetworkManager : MonoBehaviour
	{
		public static NetworkManager singleton;

		// Inspector settings of UNet's manager.
		public GameObject playerPrefab;
		public string networkAddress = "localhost";
		public int networkPort = 7777;
		public bool dontDestroyOnLoad = true;
		public string onlineScene = string.Empty;
		public string offlineScene = string.Empty;
		internal bool addPlayerAfterLoad;

		void Awake()
		{
			// A manager kept from an earlier scene stays; a copy of it that a reloaded scene brings is not used.
			if(dontDestroyOnLoad && singleton != null && singleton != this && singleton.GetType() == GetType())
			{
				Debug.Log("Multiple NetworkManagers detected in the scene. The duplicate NetworkManager will not be used.");
				Destroy(gameObject);
				return;
			}
			singleton = this;
			if(dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
		}

		public NetworkClient StartHost()
		{
			if(NetworkServer.active)
			{
				Debug.LogError("StartHost: a server is already active.");
				return null;
			}
			NetworkServer.active = true;
			NetworkClient.active = true;
			NetworkServer.host = this;
			Debug.Log("Host started on port " + networkPort);
			if(!string.IsNullOrEmpty(onlineScene) && onlineScene != EngineHost.CurrentScene)
			{
				addPlayerAfterLoad = true;
				Application.LoadLevel(onlineScene);
			}
			else
			{
				NetworkServer.SpawnSceneObjects();
				OnServerAddPlayer(NetworkServer.Connect(), 0);
			}
			return new NetworkClient();
		}

		// Only a host of this process could answer, and it is not a remote host: the connection times out.
		public NetworkClient StartClient()
		{
			Debug.Log("Connecting to " + networkAddress + ":" + networkPort);
			Debug.LogError("Client could not connect to " + networkAddress + ":" + networkPort + ": no host answered (Timeout).");
			return new NetworkClient();
		}

		public void StopClient() { NetworkClient.active = false; }

		public void StopHost()
		{
			NetworkServer.Stop();
			if(!string.IsNullOrEmpty(offlineScene)) Application.LoadLevel(offlineScene);
		}

		public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
		{
			GameObject player = (GameObject)Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
			NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
		}
	}
}

namespace UnityStandardAssets.Network
{
	// Unity's network lobby sample: a NetworkManager that the lobby scene holds.
	public class LobbyManager : UnityEngine.Networking.NetworkManager { }
}
