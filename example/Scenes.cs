/*
 * Builds each scene out of plain GameObjects when EngineHost loads it by name. Register maps Main,
 * NetworkLobby and the multiplayer map to their builders, and Levels adds the rest. The builders
 * make named objects at local positions through Ui, Label, Picture, Press and Thing, so Host can
 * find them, point at them and click them by name. MenuButton also hands the menu's hover
 * callbacks to Host.Hover, which is why Host.Start empties its hover table before loading Main.
 * MainScene sets the MainMenu fields and click handlers itself, and both network managers leave to
 * Main and go online to the same multiplayer map.
 */
using System;
using Soomla.Store.Example;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The bare scenes: for each scene the scripts load, only the objects they look up, the
/// components they read, the prefabs their fields hold and the scene's button wiring. No art.
/// </summary>
public static partial class Scenes
{
	public static void Register()
	{
		EngineHost.RegisterScene("Main", MainScene);
		EngineHost.RegisterScene("NetworkLobby", NetworkLobby);
		// The multiplayer map is built by BattleMap, with the camera named Main Camera and both
		// flags false.
		EngineHost.RegisterScene("ASFTF_MP_WideOpen", () => BattleMap("Main Camera", false, false));
		Levels();
	}

	// ---- building blocks ----

	public static GameObject Ui(string name, Transform parent, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<RectTransform>();
		// Every element goes on the UI layer.
		go.layer = LayerMask.NameToLayer("UI");
		// The parent is set before the local position, so x and y count from the parent: under
		// unscaled parents, a button at (0, 560) in a panel at (640, 0) stands at (640, 560).
		if(parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static Text Label(string name, Transform parent, float x = 0, float y = 0, string text = "")
	{
		Text t = Ui(name, parent, x, y).AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Image Picture(string name, Transform parent, float x = 0, float y = 0)
	{
		return Ui(name, parent, x, y).AddComponent<Image>();
	}

	public static Button Press(string name, Transform parent, float x, float y, Action onClick)
	{
		GameObject go = Ui(name, parent, x, y);
		// The Image gives the button a Graphic, so Host treats it as UI and Print shows its
		// colour.
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		// A null handler leaves the button with no listener, as btn_StartHost, btn_JoinGame and
		// btn_LeaveGame are left.
		if(onClick != null) b.onClick.AddListener(() => onClick());
		return b;
	}

	public static GameObject Thing(string name, float x, float y, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if(parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static Camera MainCamera(float x, float y)
	{
		GameObject go = Thing("Main Camera", x, y);
		// Moved back to z -50, so objects at z 0 stand in front of it. The MainCamera tag lets
		// Camera.main find it, and Host.OnScreenAt uses Camera.main to place world objects on the
		// screen.
		go.transform.position = new Vector3(x, y, -50);
		go.tag = "MainCamera";
		return go.AddComponent<Camera>();
	}

	// ---- "Main": the main menu ----

	static void MainScene()
	{
		MainCamera(0, 0);
		Prefabs prefabs = new Prefabs();
		GameObject canvas = Ui("Canvas", null);

		GameObject menuGO = Thing("MainMenu", 0, 0);
		MainMenu menu = menuGO.AddComponent<MainMenu>();
		// The music source sits on the menu's own object.
		menu.musicAudioSource = menuGO.AddComponent<AudioSource>();
		menu.hurlerPrefab = prefabs.hurler;
		menu.builderPrefab = prefabs.builder;
		menu.defenderPrefab = prefabs.defender;
		Scenery.Tree(-9, 0);
		GameObject ground = Thing("Ground", 0, -5);
		ground.layer = LayerMask.NameToLayer("Ground");
		Prefabs.Box(ground, 200, 10);

		GameObject store = Thing("Store", 0, 0);
		store.AddComponent<ASFTFInGameStore>();
		store.AddComponent<MainMenuAds>();
		store.AddComponent<Example>();

		// Hosting loads the multiplayer map; leaving it comes back here.
		NetworkManager_Custom network = Thing("NetworkManager", 0, 0).AddComponent<NetworkManager_Custom>();
		// The spawner prefab is the player object created for each player who connects.
		network.playerPrefab = prefabs.spawner;
		network.onlineScene = "ASFTF_MP_WideOpen";
		network.offlineScene = "Main";

		// Panels stand at the bottom centre of the screen; the menu hides one by moving it away.
		Transform main = Ui("Panel_MainMenu", canvas.transform, 640, 0).transform;
		// The column stands at x 640, with y counted up from the bottom, so btn_SinglePlayer is at
		// (640, 560) and each button below it is 60 lower.
		MenuButton(menu, "btn_SinglePlayer", main, 0, 560, menu.btn_SinglePlayerClick);
		MenuButton(menu, "btn_Tutorials", main, 0, 500, menu.LoadSinglePlayer);
		MenuButton(menu, "btn_Multiplayer", main, 0, 440, menu.LoadNetworkLobby);
		menu.btn_Store = MenuButton(menu, "btn_Store", main, 0, 380, menu.btn_StoreClick);
		Press("btn_StartHost", main, -120, 300, null);
		Press("btn_JoinGame", main, 120, 300, null);
		// The address field's text is a child Label named Text, the child that Host.Type looks for
		// when text is typed into txt_IPAddress.
		Label("Text", Picture("txt_IPAddress", main, 120, 250).transform);
		menu.btn_Music = Press("btn_Music", main, -560, 60, menu.toggleMusic);
		Picture("Music", menu.btn_Music.transform);
		menu.btn_Sound = Press("btn_Sound", main, -480, 60, menu.toggleSound);
		Picture("SoundWaves", menu.btn_Sound.transform);
		menu.btn_GooglePlayLogin = Press("btn_GooglePlayLogin", main, 560, 60, menu.googlePlayAuthenticate);
		menu.btn_Leaderboard = Press("btn_Leaderboard", main, 480, 60, menu.showLeaderBoard);
		menu.btn_Achievements = Press("btn_Achievements", main, 560, 60, menu.showAchievements);
		menu.txt_PlayerName = Label("txt_PlayerName", main, 480, 120);
		// The player name starts disabled, so Print shows it as hidden until it is turned on.
		menu.txt_PlayerName.enabled = false;
		Label("txt_Stats_SinglePlayer", main, -450, 680);
		Label("txt_Stats_SinglePlayerWon", main, -450, 650);
		Label("txt_Stats_MultiPlayer", main, -450, 620);
		Label("txt_Stats_MultiPlayerWon", main, -450, 590);

		// The games panel sits inside the level select, so it moves with it.
		Transform levels = Ui("Panel_SinglePlayerLevelSelect", canvas.transform, 640, 0).transform;
		// The four level buttons stand in a row 200 apart at y 600, each with a hidden Completed
		// image.
		Level("btn_Level1", levels, -300, menu.LoadSinglePlayerLevel1);
		Level("btn_Level2", levels, -100, menu.LoadSinglePlayerLevel2);
		Level("btn_Level3", levels, 100, menu.LoadSinglePlayerLevel3);
		Level("btn_Level4", levels, 300, menu.LoadSinglePlayerLevel4);
		MenuButton(menu, "btn_SinglePlayerBack", levels, 0, 40, menu.btn_SinglePlayerBackClick);
		// At (0, 0) inside the level select, the games panel adds no offset of its own.
		Transform games = Ui("Panel_SPGames", levels).transform;
		MenuButton(menu, "btn_WideOpenSmall", games, -300, 360, menu.LoadSinglePlayerWideOpenSmall);
		MenuButton(menu, "btn_WideOpen", games, -100, 360, menu.LoadSinglePlayerWideOpen);
		MenuButton(menu, "btn_TwoHills", games, 100, 360, menu.LoadSinglePlayerTwoHills);
		MenuButton(menu, "btn_BigHill", games, 300, 360, menu.LoadSinglePlayerBigHill);
		MenuButton(menu, "btn_WideOpenEndlessBlue", games, -200, 240, menu.LoadSinglePlayerWideOpenEndlessBlue);
		Label("txt_WideOpen_EndlessWavesTimer", games, -200, 200);
		MenuButton(menu, "btn_WideOpenCrushTheFort", games, 200, 240, menu.LoadSinglePlayerWideOpenCrushTheFort);
		Label("txt_WideOpen_CrushTheFortTimer", games, 200, 200);

		// The store panel also starts at (640, 0), so all three panels are on top of each other
		// when the scene is built.
		Transform storePanel = Ui("Panel_Store", canvas.transform, 640, 0).transform;
		Button noAds = Press("btn_NoAds", storePanel, 0, 460, menu.btn_BuyNoAdsClick);
		Label("Title", noAds.transform, 0, 20);
		Label("Description", noAds.transform, 0, -20, "No More Ads!");
		// The Purchased mark sits under the button's Image child and starts disabled.
		Image purchased = Picture("Purchased", Picture("Image", noAds.transform).transform);
		purchased.enabled = false;
		MenuButton(menu, "btn_RestorePurchases", storePanel, 0, 260, menu.btn_RestorePurchasesClick);
		MenuButton(menu, "btn_StoreBack", storePanel, 0, 160, menu.btn_StoreBackClick);
	}

	// ---- "NetworkLobby": the lobby sample's manager, with a host, a join and the way back (btn_LeaveGame) ----

	static void NetworkLobby()
	{
		MainCamera(0, 0);
		Prefabs prefabs = new Prefabs();
		GameObject go = Thing("LobbyManager", 0, 0);
		UnityStandardAssets.Network.LobbyManager lobby = go.AddComponent<UnityStandardAssets.Network.LobbyManager>();
		lobby.playerPrefab = prefabs.spawner;
		lobby.onlineScene = "ASFTF_MP_WideOpen";
		lobby.offlineScene = "Main";
		Transform panel = Ui("Canvas", null).transform;
		// The host button calls StartHost on the lobby manager directly.
		Press("btn_LobbyHost", panel, 640, 400, () => lobby.StartHost());
		Text address = Label("Text", Picture("txt_LobbyAddress", panel, 640, 320).transform);
		// The address is read from the label when the button is clicked, so any text typed into
		// txt_LobbyAddress beforehand is the address the client connects to.
		Press("btn_LobbyJoin", panel, 640, 260, () => { lobby.networkAddress = address.text; lobby.StartClient(); });
		Press("btn_LeaveGame", panel, 640, 100, null);
	}

	static Button MenuButton(MainMenu menu, string name, Transform parent, float x, float y, Action onClick)
	{
		Button b = Press(name, parent, x, y, onClick);
		// The lambdas capture b, so the menu is told which button the pointer entered or left.
		Host.Hover(b.gameObject, () => menu.MainMenuButtonOver(b), () => menu.MainMenuButtonOut(b));
		// The offsets bring the rect 20 units in from its anchors on the left and right; its
		// height is unchanged.
		b.GetComponent<RectTransform>().offsetMin = new Vector2(20, 0);
		b.GetComponent<RectTransform>().offsetMax = new Vector2(-20, 0);
		return b;
	}

	static void Level(string name, Transform parent, float x, Action onClick)
	{
		Button b = Press(name, parent, x, 600, onClick);
		// The Completed mark sits under an Image child of the button and starts disabled.
		Picture("Completed", Picture("Image", b.transform).transform).enabled = false;
	}
}
