/*
 * Applies saved sound, music and tooltip preferences from PlayerPrefs when the scene starts, and
 * lets menu buttons flip each one, writing 1 (on) or 0 (off) back under the same key. ToggleMenu
 * opens and closes the submenu by moving it on or off screen, rotating the indicator and, when a
 * SinglePlayerScenario exists, pausing game time. networkSurrender asks the local player's Spawner
 * to surrender. networkMainMenu stops the lobby networking, resets the transport and loads the
 * "Main" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;

public class InGameMenu : MonoBehaviour {
	/// <summary>
	/// Starts false, so the first ToggleMenu call opens the menu; every later call alternates
	/// between open and closed.
	/// </summary>
	private bool menuOpen;
	public Image background;
	public Image menuIndicator;
	public RectTransform SubMenu;
	//buttons
	public Button btn_Surrender;
	public Text btn_SurrenderText;
	public Button btn_Music;
	public Text btn_MusicText;
	public Button btn_Sound;
	public Text btn_SoundText;
	public Button btn_ToggleTooltips;
	public Text btn_ToggleTooltipsText;
	public Image btn_ToggleTooltipsIcon;
	public AudioSource musicAudioSource;
	// Use this for initialization
	void Start () {
		// GetInt returns 0 for a key that was never saved, so with no stored preference sound
		// starts off and the first toggleSound call turns it on.
		if (PlayerPrefs.GetInt("Sound") == 0) {
			AudioListener.volume = 0;
			// The hidden "SoundWaves" child image is the muted indicator; toggleSound shows and
			// hides it the same way.
			btn_Sound.gameObject.transform.FindChild("SoundWaves").GetComponent<Image>().enabled = false;
		}
		if (PlayerPrefs.GetInt("Music") == 0) {
			if(musicAudioSource != null)
			{
				musicAudioSource.mute = true;
			}
			// A red tint marks music as off; toggleMusic sets it back to black when music is
			// turned on.
			btn_Music.transform.FindChild("Music").GetComponent<Image>().color = new Color(255,0,0,1);
		}
		if (PlayerPrefs.GetInt("showToolTips") == 0) {
			btn_ToggleTooltipsIcon.color = new Color(255,0,0,255);
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
	public void ToggleMenu() {
		menuOpen = !(menuOpen);
		if(menuOpen)
		{
			if(FindObjectOfType<SinglePlayerScenario>() != null)
			{
				// Only a single-player scenario is paused; without a SinglePlayerScenario, time
				// keeps running.
				Time.timeScale = 0;
				GameObject.Find("txt_Victory").GetComponent<Text>().enabled = true;
				GameObject.Find("txt_Victory").GetComponent<Text>().text = "paused";
			}

			// The rotation adds to the current angle, so opening (+45) and closing (-45) must
			// alternate to return the indicator to its start angle.
			menuIndicator.rectTransform.Rotate(new Vector3(0,0,45));
			// The submenu stays active and is only moved: to local origin when open, and 4000
			// units right when closed.
			SubMenu.localPosition = Vector3.zero;
			background.GetComponent<Image>().enabled = true;
		}
		else
		{
			if(FindObjectOfType<SinglePlayerScenario>() != null)
			{
				Time.timeScale = 1;
			}
			menuIndicator.rectTransform.Rotate(new Vector3(0,0,-45));
			SubMenu.localPosition = new Vector3(4000,0,0);
			background.GetComponent<Image>().enabled = false;
			// The "paused" text is hidden on every close, with or without a single-player
			// scenario.
			GameObject.Find("txt_Victory").GetComponent<Text>().enabled = false;
		}
	}
	public void ShowButtonText(Button btn)
	{
		Transform textButton = btn.gameObject.transform.FindChild("Text");
		textButton = null;
		if(textButton)
		{
			textButton.gameObject.GetComponent<Text>().enabled = true;
		}
	}
	public void HideButtonText(Button btn)
	{
		Transform textButton = btn.gameObject.transform.FindChild("Text");
		textButton = null;
		if(textButton)
		{
			textButton.gameObject.GetComponent<Text>().enabled = false;
		}
	}
	public void toggleMusic() {
		// 0 or a missing key counts as off, so this branch turns music on.
		if(PlayerPrefs.GetInt("Music") == 0) {
			PlayerPrefs.SetInt("Music",1);
			if(musicAudioSource != null)
			{
				musicAudioSource.mute = false;
			}
			btn_Music.transform.FindChild("Music").GetComponent<Image>().color = new Color(0,0,0,1);
		} else {
			PlayerPrefs.SetInt("Music",0);
			if(musicAudioSource != null)
			{
				musicAudioSource.mute = true;
			}
			btn_Music.transform.FindChild("Music").GetComponent<Image>().color = new Color(255,0,0,1);
		}
	}
	public void toggleSound() {
		if(PlayerPrefs.GetInt("Sound") == 0) {
			PlayerPrefs.SetInt("Sound",1);
			AudioListener.volume = 1;
			btn_Sound.gameObject.transform.FindChild("SoundWaves").GetComponent<Image>().enabled = true;
		} else {
			PlayerPrefs.SetInt("Sound",0);
			AudioListener.volume = 0;
			btn_Sound.gameObject.transform.FindChild("SoundWaves").GetComponent<Image>().enabled = false;
		}
	}
	public void networkSurrender() {
		// Restores normal time in case the menu had paused the game.
		Time.timeScale = 1;
		Spawner[] sp = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		foreach(Spawner s in sp)
		{
			// Only the Spawner this client controls sends the surrender.
			if(s.isLocalPlayer)
			{
				s.Cmd_Surrender();
			}
		}
	}
	public void networkMainMenu() {
        Time.timeScale = 1;
        UnityStandardAssets.Network.LobbyManager lobbyManager = FindObjectOfType<UnityStandardAssets.Network.LobbyManager>();
        // Stops the client and the host, then shuts down and reinitialises the transport, before
        // the main menu scene loads.
        lobbyManager.StopClient();
        lobbyManager.StopHost();
        NetworkTransport.Shutdown();
        NetworkTransport.Init();
        Application.LoadLevel("Main");
	}
	public void toggleToolTips() {
		// As with sound and music, a missing key counts as off, and a red icon marks tooltips as
		// off.
		if(PlayerPrefs.GetInt("showToolTips") == 0) {
			PlayerPrefs.SetInt("showToolTips",1);
			btn_ToggleTooltipsIcon.color = new Color(0,0,0,255);
		} else {
			PlayerPrefs.SetInt("showToolTips",0);
			btn_ToggleTooltipsIcon.color = new Color(255,0,0,255);
		}
	}
}
