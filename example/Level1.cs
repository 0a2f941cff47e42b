using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Level 1, the first tutorial: the battle map with SinglePlayer_Level1 on "SinglePlayerGame", the
/// tutorial panel (its text and the Continue button, which the level shows and hides by moving it)
/// and the exclamation mark.
/// </summary>
public static partial class Scenes
{
	/// <summary>The objects a tutorial level's fields hold.</summary>
	class Tutorial
	{
		public Battle battle;
		public GameObject game;
		public RectTransform panel;
		public Text text;
		public Button next;
		public GameObject mark;
	}

	static Tutorial TutorialScene()
	{
		Tutorial t = new Tutorial();
		t.battle = BattleMap("Main Camera", true, false);
		t.game = Thing("SinglePlayerGame", 0, 0);
		t.game.AddComponent<NetworkIdentity>();
		GameObject panel = Ui("pnl_Tutorial", t.battle.hud, 640, 420);
		panel.AddComponent<Image>();
		panel.SetActive(false);
		t.panel = panel.GetComponent<RectTransform>();
		t.text = Label("txt_Tutorial", panel.transform, 0, 100);
		t.next = Press("btn_Continue", panel.transform, 0, 20000, null);
		Label("Text", t.next.transform, 0, 0, "Continue");
		t.mark = Thing("exclamationMark", 10000, 10000);
		t.mark.AddComponent<SpriteRenderer>();
		// The lessons blink the soldier count.
		GameObject.Find("txt_SoldierCount").AddComponent<Outline>();
		// The leave button's label and arrow, shown and turned while the pointer is over it.
		GameObject leave = GameObject.Find("btn_LeaveGame");
		Label("Text", leave.transform, 0, 0, "Main Menu").enabled = false;
		Picture("Image", leave.transform);
		return t;
	}

	static void Level1()
	{
		Tutorial t = TutorialScene();
		SinglePlayer_Level1 level = t.game.AddComponent<SinglePlayer_Level1>();
		level.currentNetworkManager = (NetworkManager_SinglePlayer)t.battle.networkManager;
		level.camera_Main = t.battle.camera.GetComponent<CameraControl>();
		level.pnl_Tutorial = t.panel;
		level.txt_Tutorial = t.text;
		level.btn_Continue = t.next;
		level.exclamationMark = t.mark;
		t.next.onClick.AddListener(level.continueTutorial);
		GameObject leave = GameObject.Find("btn_LeaveGame");
		UnityEventTools.AddPersistentListener(leave.GetComponent<Button>().onClick, level.MainMenu);
		Host.Hover(leave, level.MainMenuOver, level.MainMenuOut);
	}
}
