using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The battle map that every level and match is played on: ground, the camera, the HUD, the
/// world-space fort and soldier buttons, no-construction zones and the prefabs. HUD positions are
/// screen pixels from the bottom left; world positions are world units.
/// </summary>
public static partial class Scenes
{
	/// <summary>What a battle map holds, as the scene builders of the levels give it.</summary>
	public class Battle
	{
		public Prefabs prefabs;
		public Camera camera;
		public Transform hud;
		public InGameMenu menu;
		public NetworkManager networkManager;
	}

	static readonly string[] snowballLayers = { "Faction0Snowballs", "Faction1Snowballs", "Faction0Snowballs_Tran", "Faction1Snowballs_Tran", "Faction0Snowballs_Level2", "Faction1Snowballs_Level2" };

	/// <summary>
	/// The map. A single-player level hosts through its own NetworkManager_SinglePlayer; a
	/// networked match is hosted by the manager that loaded it. lanes adds the upper lane, its
	/// ramps and the path control of both sides.
	/// </summary>
	public static Battle BattleMap(string cameraName, bool singlePlayer, bool lanes)
	{
		Battle battle = new Battle();
		Prefabs prefabs = battle.prefabs = new Prefabs();

		// The project's layer collision settings: the UI layer takes no snowballs.
		foreach(string layer in snowballLayers)
			Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("UI"), LayerMask.NameToLayer(layer), true);

		GameObject cam = Thing(cameraName, 0, 6);
		cam.transform.position = new Vector3(0, 6, -50);
		cam.tag = "MainCamera";
		battle.camera = cam.AddComponent<Camera>();
		battle.camera.orthographicSize = 9;
		CameraControl control = cam.AddComponent<CameraControl>();
		control.minX = -30;
		control.maxX = 30;
		Thing("EventSystem", 0, 0).AddComponent<EventSystem>();
		Thing("AudioSource_2D", 0, 0).AddComponent<AudioSource>();

		GameObject ground = Thing("Ground", 0, -5);
		ground.tag = "Ground";
		ground.layer = LayerMask.NameToLayer("Ground");
		ground.AddComponent<SpriteRenderer>();
		Prefabs.Box(ground, 200, 10);
		foreach(float x in new[] { -45f, 45f })
		{
			GameObject zone = Thing("NoConstructionZone", x, -0.25f);
			zone.tag = "NoConstructionZone";
			zone.AddComponent<SpriteRenderer>();
			Prefabs.Box(zone, 18, 0.5f).isTrigger = true;
		}
		Scenery.Tree(-20, 0);
		Scenery.Tree(22, 0);
		if(lanes) Lanes();

		for(int f = 0; f < 2; f++)
		{
			GameObject arrow = Thing("DirectionIndicator" + f, f == 0 ? -26 : 26, 6);
			arrow.AddComponent<Animator>();
			DirectionIndicator indicator = arrow.AddComponent<DirectionIndicator>();
			indicator.faction = f;
			indicator.map = 1;
			Thing("Arrow", 0, 0, arrow.transform).AddComponent<SpriteRenderer>();
		}

		if(singlePlayer)
		{
			GameObject nm = Thing("NetworkManager", 0, 0);
			NetworkManager_SinglePlayer manager = nm.AddComponent<NetworkManager_SinglePlayer>();
			manager.playerPrefab = prefabs.spawner;
			manager.dontDestroyOnLoad = false;
			battle.networkManager = manager;
		}

		Hud(battle, lanes);
		WorldButtons();
		return battle;
	}

	// The upper lane (lane 1) is a platform above the ground, reached by ramps that only soldiers
	// on the transition lane walk. Each side's start marker at the foot of its ramp sends its
	// soldiers up when its path points there; at the top they take lane 1, and at the foot of the
	// far ramp lane 0 again.
	static void Lanes()
	{
		Thing("Ground3", 0, 0);
		GameObject upper = Thing("GroundLevel2", 0, 3.9f);
		upper.tag = "Ground";
		upper.layer = LayerMask.NameToLayer("Ground_Level2");
		Prefabs.Box(upper, 24, 0.2f);
		for(int side = -1; side <= 1; side += 2)
		{
			// 40 steps of 0.1 rising 4 units over 8.
			for(int i = 0; i < 40; i++)
			{
				GameObject step = Thing("Ramp", side * (12 + 8 - i * 0.2f) - 0.1f * side, i * 0.1f + 0.05f);
				step.tag = "Ground";
				step.layer = LayerMask.NameToLayer("Ground_Tran");
				Prefabs.Box(step, 0.2f, 0.1f);
			}
		}
		for(int f = 0; f < 2; f++)
		{
			float towards = f == 0 ? 1 : -1;
			GameObject start = Thing("pathControlStartMarker" + f + "-0", -towards * 21, 1);
			PathControlBoundaryMarker marker = start.AddComponent<PathControlBoundaryMarker>();
			marker.faction = f;
			Prefabs.Box(start, 0.5f, 2).isTrigger = true;
			GameObject end = Thing("pathControlEndMarker" + f + "-0", -towards * 11, 5);
			PathControlBoundaryMarker top = end.AddComponent<PathControlBoundaryMarker>();
			top.faction = f;
			top.startMarker = false;
			top.toLane = 1;
			Prefabs.Box(end, 0.5f, 2).isTrigger = true;
			GameObject exit = Thing("pathControlExitMarker" + f + "-0", towards * 21, 1);
			PathControlBoundaryMarker down = exit.AddComponent<PathControlBoundaryMarker>();
			down.faction = f;
			down.startMarker = false;
			down.toLane = 0;
			Prefabs.Box(exit, 0.5f, 2).isTrigger = true;
			GameObject limit = Thing("highGroundTargetMinimumLimit", -towards * 12, 4);
			limit.tag = "highGroundTargetMinimumLimit_Faction" + f;
		}
	}

	static void HudButton<T>(string name, Transform hud, float x, Action<T> setup = null) where T : ButtonSpawn
	{
		Button b = Press(name, hud, x, -100, null);
		Picture("Image", b.transform);
		T script = b.gameObject.AddComponent<T>();
		if(setup != null) setup(script);
		Host.Hover(b.gameObject, script.buttonOver, script.buttonOut);
	}

	static void Hud(Battle battle, bool lanes)
	{
		Transform hud = battle.hud = Ui("Canvas", null).transform;
		Picture("HUDBackground", hud, 640, 40).tag = "FactionColour";
		Label("txt_Credits", hud, 80, 690);
		Label("txt_SoldierCount", hud, 80, 660).gameObject.AddComponent<Outline>();
		Label("txt_TT", hud, 640, 150);
		Label("txt_Victory", hud, 640, 420, "Red Victory!").enabled = false;
		GameObject.Find("txt_Victory").AddComponent<Outline>();

		string[] soldiers = { "btn_Hurler", "btn_Builder", "btn_Defender", "btn_Catapult", "btn_Snowfort", "btn_Snowman" };
		for(int i = 0; i < soldiers.Length; i++)
		{
			int kind = i;
			HudButton<ButtonSpawn>(soldiers[i], hud, 60 + i * 80, b => b.spawnType = kind);
		}
		HudButton<ButtonRequestTransport>("btn_RequestTransport", hud, 780);
		HudButton<ButtonRequestMedic>("btn_RequestMedic", hud, 860);
		HudButton<ButtonPiercingCold>("btn_PiercingCold", hud, 940);
		HudButton<ButtonFlashFreeze>("btn_FlashFreeze", hud, 1020);
		HudButton<ButtonEmergencyFieldPromotion>("btn_EmergencyFieldPromotion", hud, 1100);

		GameObject bar = Ui("HUDEnergyBar", hud, 1000, 690);
		Ui("CurrentEnergy", bar.transform).AddComponent<Image>();
		Ui("ProjectedEnergy", bar.transform).AddComponent<Image>();
		Picture("Image", Ui("EnergyCost", bar.transform).transform);
		Label("NotEnoughEnergyWarning", bar.transform, 0, -20, "Not enough energy").enabled = false;

		if(lanes)
		{
			for(int f = 0; f < 2; f++)
			{
				Button path = Press("btn_PathControl" + f, hud, 700, 10, null);
				PathControlButton control = path.gameObject.AddComponent<PathControlButton>();
				control.faction = f;
				control.currentBoundary = GameObject.Find("pathControlStartMarker" + f + "-0").GetComponent<PathControlBoundaryMarker>();
				path.onClick.AddListener(control.cycleCurrentBoundary);
			}
		}

		// The in-game menu: its button turns the indicator; the submenu waits off screen. The leave
		// button stands beside it.
		GameObject menuGO = Ui("InGameMenu", hud, 0, 0);
		InGameMenu menu = battle.menu = menuGO.AddComponent<InGameMenu>();
		Button open = Press("btn_Menu", hud, 1240, 690, menu.ToggleMenu);
		Press("btn_LeaveGame", hud, 1180, 690, null);
		menu.menuIndicator = Picture("MenuIndicator", open.transform);
		menu.background = Picture("MenuBackground", hud, 640, 360);
		menu.background.enabled = false;
		menu.SubMenu = Ui("SubMenu", hud, 4000, 0).GetComponent<RectTransform>();
		Transform sub = menu.SubMenu.transform;
		menu.btn_Surrender = Press("btn_Surrender", sub, 640, 500, menu.networkSurrender);
		menu.btn_SurrenderText = Label("Text", menu.btn_Surrender.transform, 0, 0, "Surrender");
		menu.btn_Music = Press("btn_MenuMusic", sub, 560, 420, menu.toggleMusic);
		menu.btn_MusicText = Label("Text", menu.btn_Music.transform, 0, 0, "Music");
		Picture("Music", menu.btn_Music.transform);
		menu.btn_Sound = Press("btn_MenuSound", sub, 720, 420, menu.toggleSound);
		menu.btn_SoundText = Label("Text", menu.btn_Sound.transform, 0, 0, "Sound");
		Picture("SoundWaves", menu.btn_Sound.transform);
		menu.btn_ToggleTooltips = Press("btn_ToggleTooltips", sub, 640, 340, menu.toggleToolTips);
		menu.btn_ToggleTooltipsText = Label("Text", menu.btn_ToggleTooltips.transform, 0, 0, "Tooltips");
		menu.btn_ToggleTooltipsIcon = Picture("Icon", menu.btn_ToggleTooltips.transform);
		menu.musicAudioSource = menuGO.AddComponent<AudioSource>();
		// It stops the LobbyManager, so it stands only where the lobby plays the match.
		if(UnityEngine.Object.FindObjectOfType<UnityStandardAssets.Network.LobbyManager>() != null)
			Press("btn_MainMenu", sub, 640, 180, menu.networkMainMenu);
		// Shown on a result: it goes back to the menu as the leave button does.
		Press("btn_VictoryMenu", hud, 640, -1000, () => GameObject.Find("btn_LeaveGame").GetComponent<Button>().onClick.Invoke());
	}

	// World-space buttons: the fort's interface and the soldier's upgrades, hidden behind the camera (z -1000) until used.
	static void WorldButtons()
	{
		GameObject upgrade = WorldButton("btn_Upgrade");
		UpgradeButton u = upgrade.AddComponent<UpgradeButton>();
		upgrade.GetComponent<Button>().onClick.AddListener(u.makeUpgrade);
		Host.Hover(upgrade, u.showToolTip, u.hideToolTip);
		GameObject detonate = WorldButton("btn_Detonate");
		DetonateButton d = detonate.AddComponent<DetonateButton>();
		detonate.GetComponent<Button>().onClick.AddListener(d.detonate);
		Host.Hover(detonate, d.showToolTip, () => { });
		for(int i = 1; i <= 4; i++)
		{
			GameObject slot = Thing("btn_Slot" + i, 0, 0);
			slot.transform.position = new Vector3(0, 0, -1000);
			slot.layer = LayerMask.NameToLayer("UI");
			Prefabs.Box(slot, 0.8f, 0.6f);
			SnowFortSlotButton s = slot.AddComponent<SnowFortSlotButton>();
			s.buttonAudio = slot.AddComponent<AudioSource>();
			s.soundClicks = Prefabs.Sounds(1);
			s.closedIconGO = Thing("Closed", 0, 0, slot.transform);
			s.hurlerIconGO = Thing("HurlerIcon", 0, 0, slot.transform);
			s.builderIconGO = Thing("BuilderIcon", 0, 0, slot.transform);
			s.defenderIconGO = Thing("DefenderIcon", 0, 0, slot.transform);
			Host.Hover(slot, s.showToolTip, s.hideToolTip);
		}
		string[] upgrades = { "btn_UpgradeHealth", "btn_UpgradeRange", "btn_UpgradeSnowballs", "btn_UpgradeSpeed", "btn_UpgradeBuildingSpeed", "btn_UpgradeAccuracy" };
		for(int i = 0; i < upgrades.Length; i++)
		{
			GameObject go = WorldButton(upgrades[i]);
			UpgradeSoldierButton b = go.AddComponent<UpgradeSoldierButton>();
			b.upgradeIndex = i;
			b.buttonAudio = go.AddComponent<AudioSource>();
			b.soundClicks = Prefabs.Sounds(1);
			go.GetComponent<Button>().onClick.AddListener(b.makeUpgrade);
			Host.Hover(go, b.showToolTip, b.hideToolTip);
		}
		GameObject hold = WorldButton("btn_CatapultMovement");
		CatapultMovementButton c = hold.AddComponent<CatapultMovementButton>();
		hold.GetComponent<Button>().onClick.AddListener(c.toggleCatapultMovement);
		Host.Hover(hold, () => c.showTT("Hold position"), c.hideTT);
	}

	static GameObject WorldButton(string name)
	{
		GameObject go = Thing(name, 0, 0);
		go.transform.position = new Vector3(0, 0, -1000);
		go.layer = LayerMask.NameToLayer("UI");
		go.AddComponent<Image>();
		go.AddComponent<Button>();
		return go;
	}
}
