using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Level 2, the second tutorial: the tutorial scene of level 1 with SinglePlayer_Level2.</summary>
public static partial class Scenes
{
	static void Level2()
	{
		Tutorial t = TutorialScene();
		SinglePlayer_Level2 level = t.game.AddComponent<SinglePlayer_Level2>();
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
