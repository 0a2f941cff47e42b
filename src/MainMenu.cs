using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Soomla.Store;

public class MainMenu : MonoBehaviour {

public AudioSource musicAudioSource;
public Button btn_Music;
public Button btn_Sound;
public Button btn_Store;

public Button btn_GooglePlayLogin;
public Button btn_Leaderboard;
public Button btn_Achievements;

public Text txt_PlayerName;

public GameObject hurlerPrefab;
public GameObject builderPrefab;
public GameObject defenderPrefab;

public int marchingFaction;
public int directionModifier = 1;
public bool locked;
public bool lockedUp;
public ArrayList soldiers = new ArrayList();

public bool adsEnabled = true;

private GameObject Panel_Store;
private GameObject Panel_SinglePlayerLevelSelect;
private GameObject Panel_MainMenu;
private GameObject Panel_SPGames;

void Awake()
{
	if(!locked)
	{
		if(PlayerPrefs.GetInt("GooglePlayActive") == 1)
		{
			googlePlayAuthenticate();
		}
	}	
}

// Use this for initialization
void Start () 
{
    PlayerPrefs.SetInt("MainMenuViews", PlayerPrefs.GetInt("MainMenuViews") + 1);
    if(!FindObjectOfType<MainMenu>().adsEnabled)
    {
        PlayerPrefs.SetInt("MainMenuViews", 0);
    }

    if(!PlayerPrefs.HasKey("StructuresBuilt"))
    {
        PlayerPrefs.SetInt("StructuresBuilt", 0);
    }

    Panel_MainMenu = GameObject.Find("Panel_MainMenu");

    Panel_SPGames = GameObject.Find("Panel_SPGames");
    Panel_SPGames.transform.position = new Vector3(Panel_SPGames.transform.position.x, -720, Panel_SPGames.transform.position.z);

    Panel_SinglePlayerLevelSelect = GameObject.Find("Panel_SinglePlayerLevelSelect");
    Panel_SinglePlayerLevelSelect.transform.position = new Vector3(Panel_SinglePlayerLevelSelect.transform.position.x, Panel_SinglePlayerLevelSelect.transform.position.y+10000, 0);
    Panel_Store = GameObject.Find("Panel_Store");
    Panel_Store.transform.position = new Vector3(Panel_Store.transform.position.x, Panel_Store.transform.position.y-10000, 0);

	btn_Leaderboard.transform.position = new Vector3(btn_Leaderboard.transform.position.x + 10000, btn_Leaderboard.transform.position.y, btn_Leaderboard.transform.position.z);
	btn_Achievements.transform.position = new Vector3(btn_Achievements.transform.position.x + 10000, btn_Achievements.transform.position.y, btn_Achievements.transform.position.z);

	if(!PlayerPrefs.HasKey("Sound"))
    {
        PlayerPrefs.SetInt("Sound", 1);
    }

    if(!PlayerPrefs.HasKey("Music"))
    {
        PlayerPrefs.SetInt("Music", 1);
    }

    if(!PlayerPrefs.HasKey("showToolTips"))
    {
        PlayerPrefs.SetInt("showToolTips", 1);
    }

    if(!PlayerPrefs.HasKey("SinglePlayerGameCount"))
    {
        PlayerPrefs.SetInt("SinglePlayerGameCount", 0);
    }

    if(!PlayerPrefs.HasKey("SinglePlayerGameWins"))
    {
        PlayerPrefs.SetInt("SinglePlayerGameWins", 0);
    }

    if(!PlayerPrefs.HasKey("MultiPlayerGameCount"))
    {
        PlayerPrefs.SetInt("MultiPlayerGameCount", 0);
    }

    if(!PlayerPrefs.HasKey("MultiPlayerGameWins"))
    {
        PlayerPrefs.SetInt("MultiPlayerGameWins", 0);
    }

    if(!PlayerPrefs.HasKey("MainMenuViews"))
    {
        PlayerPrefs.SetInt("MainMenuViews", 0);
    }

	PlayerPrefs.SetString("LastMPResult", string.Empty);

	GameObject.Find("txt_Stats_MultiPlayer").GetComponent<Text>().text = PlayerPrefs.GetInt("MultiPlayerGameCount") + " Multiplayer Game" + (PlayerPrefs.GetInt("MultiPlayerGameCount") != 1 ? "s" : string.Empty) + " Played";
	GameObject.Find("txt_Stats_SinglePlayer").GetComponent<Text>().text = PlayerPrefs.GetInt("SinglePlayerGameCount") + " Single Player Game" + (PlayerPrefs.GetInt("SinglePlayerGameCount") != 1 ? "s" : string.Empty) + " Played";
	GameObject.Find("txt_Stats_SinglePlayerWon").GetComponent<Text>().text = PlayerPrefs.GetInt("SinglePlayerGameWins") + " Single Player Game" + (PlayerPrefs.GetInt("SinglePlayerGameWins") != 1 ? "s" : string.Empty) + " Won";
	GameObject.Find("txt_Stats_MultiPlayerWon").GetComponent<Text>().text = PlayerPrefs.GetInt("MultiPlayerGameWins") + " Multiplayer Game" + (PlayerPrefs.GetInt("MultiPlayerGameWins") != 1 ? "s" : string.Empty) + " Won";

	if(PlayerPrefs.GetInt("WideOpen_EndlessWavesTimer") > 0)
	{
		GameObject.Find("txt_WideOpen_EndlessWavesTimer").GetComponent<Text>().text = "Your best time: " + PlayerPrefs.GetInt("WideOpen_EndlessWavesTimer") + " seconds";
	}
	else
	{
		GameObject.Find("txt_WideOpen_EndlessWavesTimer").GetComponent<Text>().text = "You don't have a time yet.";
	}

	if(PlayerPrefs.GetInt("WideOpen_CrushTheFortTimer") > 0)
	{
		GameObject.Find("txt_WideOpen_CrushTheFortTimer").GetComponent<Text>().text = "Your best time: " + PlayerPrefs.GetInt("WideOpen_CrushTheFortTimer") + " seconds";
	}
	else
	{
		GameObject.Find("txt_WideOpen_CrushTheFortTimer").GetComponent<Text>().text = "You don't have a time yet.";
	}

    btn_Sound.gameObject.transform.FindChild("SoundWaves").GetComponent<Image>().enabled = (PlayerPrefs.GetInt("Sound") == 1);

    if(PlayerPrefs.GetInt("Sound") == 0)
    {
        AudioListener.volume = 0;
        btn_Sound.gameObject.transform.FindChild("SoundWaves").GetComponent<Image>().enabled = false;
    }

    if(PlayerPrefs.GetInt("Music") == 0)
    {
        musicAudioSource.mute = true;
        btn_Music.transform.FindChild("Music").GetComponent<Image>().color = new Color(255, 0, 0, 1);
    }

    if(GameObject.Find("LobbyManager"))
    {
        DestroyImmediate(GameObject.Find("LobbyManager"));
    }

	// set up the marching soldiers
	marchingFaction = Random.Range(0, 2);
	directionModifier = 1;
	if(marchingFaction == 1)
	{
		directionModifier = -1;
	}

	for(int i = 0; i < 10; i++)
	{
		GameObject newSoldier = null;
		int randomSoldier = Random.Range(0, 3);
		if(randomSoldier == 0)
		{
			newSoldier = (GameObject)Instantiate(hurlerPrefab, new Vector3((13 * directionModifier * -1) - soldiers.Count * 5 * directionModifier, 0, -3), new Quaternion(0,0,0,0));
			newSoldier.gameObject.transform.localScale = new Vector3(1 + Random.Range(0.4f, 0.7f), 1 + Random.Range(0.4f, 0.7f), 1 + Random.Range(0.4f, 0.7f));
			newSoldier.GetComponent<Hurler>().setFaction(marchingFaction);
			newSoldier.GetComponent<Hurler>().enabled = false;
			newSoldier.GetComponent<Soldier>().enabled = false;
		}
		else if(randomSoldier == 1)
		{
			newSoldier = (GameObject)Instantiate(builderPrefab, new Vector3((13 * directionModifier * -1) - soldiers.Count * 5 * directionModifier, 0, -3), new Quaternion(0,0,0,0));
			newSoldier.gameObject.transform.localScale = new Vector3(1 + Random.Range(0.4f, 0.7f), 1 + Random.Range(0.4f, 0.7f), 1 + Random.Range(0.4f, 0.7f));
			newSoldier.GetComponent<Builder>().setFaction(marchingFaction);
			newSoldier.GetComponent<Builder>().enabled = false;
			newSoldier.GetComponent<Soldier>().enabled = false;
		}
		else
		{
			newSoldier = (GameObject)Instantiate(defenderPrefab, new Vector3((13 * directionModifier * -1) - soldiers.Count * 5 * directionModifier, 0, -3), new Quaternion(0,0,0,0));
			newSoldier.gameObject.transform.localScale = new Vector3(1 + Random.Range(0.4f, 0.7f), 1 + Random.Range(0.4f, 0.7f), 1 + Random.Range(0.4f, 0.7f));
			newSoldier.GetComponent<Defender>().setFaction(marchingFaction);
			newSoldier.GetComponent<Defender>().enabled = false;
			newSoldier.GetComponent<Soldier>().enabled = false;
		}

		newSoldier.GetComponent<AudioSource>().enabled = false;
		newSoldier.GetComponent<Animator>().SetBool("walking", true);
		newSoldier.GetComponent<Animator>().speed = Random.Range(0.98f, 1.02f);
		newSoldier.GetComponent<Rigidbody2D>().velocity = new Vector2(1, 0) * directionModifier * 1.2f;

		soldiers.Add(newSoldier);
	}


	// Fade all locked content
	if(locked && !lockedUp)
	{
		foreach(GameObject LockedContent in GameObject.FindGameObjectsWithTag("LockedContent"))
		{
			if(LockedContent.GetComponent<Button>() != null)
			{
				LockedContent.GetComponent<Button>().interactable = false;
			}

			if(LockedContent.GetComponent<Text>() != null)
			{
				LockedContent.GetComponent<Text>().color = new Color(LockedContent.GetComponent<Text>().color.r, LockedContent.GetComponent<Text>().color.g, LockedContent.GetComponent<Text>().color.b, 0.33f);
			}

			if(LockedContent.GetComponent<Image>() != null)
			{
				LockedContent.GetComponent<Image>().color = new Color(LockedContent.GetComponent<Image>().color.r, LockedContent.GetComponent<Image>().color.g, LockedContent.GetComponent<Image>().color.b, 0.33f);
			}
		}

		lockedUp = true;
	}

	if(PlayerPrefs.GetInt("GooglePlayActive") == 1)
	{
		if(PlayerPrefs.GetInt("StructuresBuilt") >= 30)
		{
			if(!PlayerPrefs.HasKey("achievement_master_builder"))
			{
				#if UNITY_ANDROID
				Social.ReportProgress("ACHIEVEMENT_ID_MASTER_BUILDER", 100.0, (bool achievementSuccess) => {
					if(achievementSuccess)
					{ 
						PlayerPrefs.SetInt("achievement_master_builder", 1);
					}
				});
				#endif
			}
		}

		if(PlayerPrefs.GetInt("StructuresBuilt") >= 90)
		{
			if(!PlayerPrefs.HasKey("achievement_builder_of_builders"))
			{
				#if UNITY_ANDROID
				Social.ReportProgress("ACHIEVEMENT_ID_BUILDER_OF_BUILDERS", 100.0, (bool achievementSuccess) => {
					if(achievementSuccess)
					{ 
						PlayerPrefs.SetInt("achievement_builder_of_builders", 1);
					}
				});
				#endif
			}
		}

		if(PlayerPrefs.GetInt("StructuresBuilt") >= 200)
		{
			if(!PlayerPrefs.HasKey("achievement_master_builder_of_master_builders"))
			{
				#if UNITY_ANDROID
				Social.ReportProgress("ACHIEVEMENT_ID_MASTER_BUILDER_OF_MASTER_BUILDERS", 100.0, (bool achievementSuccess) => {
					if(achievementSuccess)
					{ 
						PlayerPrefs.SetInt("achievement_master_builder_of_master_builders", 1);
					}
				});
				#endif
			}
		}

		if(PlayerPrefs.GetInt("SPLevel10HighestScore") > 0 && PlayerPrefs.GetInt("SPLevel11HighestScore") > 0 && PlayerPrefs.GetInt("SPLevel12HighestScore") > 0 && PlayerPrefs.GetInt("SPLevel13HighestScore") > 0)
		{
			if(!PlayerPrefs.HasKey("achievement_snow_general"))
			{
				#if UNITY_ANDROID
				Social.ReportProgress("ACHIEVEMENT_ID_SNOW_GENERAL", 100.0, (bool achievementSuccess) => {
					if(achievementSuccess)
					{ 
						PlayerPrefs.SetInt("achievement_snow_general", 1);
					}
				});
				#endif
			}
		}
	}

    if(!PlayerPrefs.HasKey("InvitedToGooglePlay"))
    {
        googlePlayAuthenticate();
        PlayerPrefs.SetInt("InvitedToGooglePlay", 1);
    }
}

// Update is called once per frame
void Update () {

}

void FixedUpdate()
{
	for(int i = 0; i < soldiers.Count; i++)
	{
		GameObject tempSoldier = (GameObject)soldiers[i];
		tempSoldier.GetComponent<Rigidbody2D>().velocity = new Vector2(1, 0) * directionModifier * 1.4f;

		if((marchingFaction == 0 && tempSoldier.transform.localPosition.x > 15) || (marchingFaction == 1 && tempSoldier.transform.localPosition.x < -15))
		{
			tempSoldier.transform.localPosition = findLastSoldier().transform.localPosition;

			if(marchingFaction == 0)
			{
				tempSoldier.transform.localPosition = new Vector3(tempSoldier.transform.localPosition.x - 5, tempSoldier.transform.localPosition.y, tempSoldier.transform.localPosition.z);
			}
			else
			{
				tempSoldier.transform.localPosition = new Vector3(tempSoldier.transform.localPosition.x + 5, tempSoldier.transform.localPosition.y, tempSoldier.transform.localPosition.z);
			}
		}
	}

	if(Time.frameCount % 30 == 0)
	{
		if(PlayerPrefs.GetInt("SP_Level1Completed") == 1)
		{
			GameObject.Find("btn_Level1").transform.FindChild("Image").FindChild("Completed").gameObject.GetComponent<Image>().enabled = true;
		}
		if(PlayerPrefs.GetInt("SP_Level2Completed") == 1)
		{
			GameObject.Find("btn_Level2").transform.FindChild("Image").FindChild("Completed").gameObject.GetComponent<Image>().enabled = true;
		}
		if(PlayerPrefs.GetInt("SP_Level3Completed") == 1)
		{
			GameObject.Find("btn_Level3").transform.FindChild("Image").FindChild("Completed").gameObject.GetComponent<Image>().enabled = true;
		}
		if(PlayerPrefs.GetInt("SP_Level4Completed") == 1)
		{
			GameObject.Find("btn_Level4").transform.FindChild("Image").FindChild("Completed").gameObject.GetComponent<Image>().enabled = true;
		}
	}
}

// Find the last soldier in the list (this is the one furthest away from the destination)
GameObject findLastSoldier()
{
	GameObject soldierToReturn = (GameObject)soldiers[0];

	foreach(GameObject soldier in soldiers)
	{
		if((marchingFaction == 0 && soldier.transform.localPosition.x < soldierToReturn.transform.localPosition.x)
		||(marchingFaction == 1 && soldier.transform.localPosition.x > soldierToReturn.transform.localPosition.x)) 
		{
			soldierToReturn = soldier;
		}
	}

	return soldierToReturn;
}

// Load the Network Lobby (aka the Multiplayer Scene)
public void LoadNetworkLobby()
{
	Application.LoadLevel("NetworkLobby");
}

// Load the single player level select
public void LoadSinglePlayer()
{
	Panel_MainMenu.transform.position = new Vector3(Panel_MainMenu.transform.position.x, Panel_MainMenu.transform.position.y + 10000, 0);
	Panel_SinglePlayerLevelSelect.transform.position = new Vector3(Panel_SinglePlayerLevelSelect.transform.position.x, Panel_SinglePlayerLevelSelect.transform.position.y - 10000, 0);
}

// Load the single player level select when the player clicks the single player button
public void btn_SinglePlayerClick()
{
	Panel_MainMenu.transform.position = new Vector3(Panel_MainMenu.transform.position.x, Panel_MainMenu.transform.position.y + 10000, 0);
	Panel_SinglePlayerLevelSelect.transform.position = new Vector3(Panel_SinglePlayerLevelSelect.transform.position.x, Panel_SinglePlayerLevelSelect.transform.position.y - 10000, 0);
    Panel_SPGames.transform.position = new Vector3(Panel_SPGames.transform.position.x, 0, Panel_SPGames.transform.position.z);
}

// Go back to the main menu from the single player level select (happens when the player clicks back)
public void btn_SinglePlayerBackClick()
{
	Panel_MainMenu.transform.position = new Vector3(Panel_MainMenu.transform.position.x, Panel_MainMenu.transform.position.y - 10000, 0);
	Panel_SinglePlayerLevelSelect.transform.position = new Vector3(Panel_SinglePlayerLevelSelect.transform.position.x, Panel_SinglePlayerLevelSelect.transform.position.y + 10000, 0);
}

public void btn_StoreClick()
{
    if(ASFTFInGameStore.isVisible == false)
    {
        ASFTFInGameStore.ShowStore();

        Panel_MainMenu.transform.position = new Vector3(Panel_MainMenu.transform.position.x, Panel_MainMenu.transform.position.y + 10000, 0);
        Panel_Store.transform.position = new Vector3(Panel_Store.transform.position.x, Panel_Store.transform.position.y + 10000, 0);
    }
    else
    {
        btn_StoreBackClick();
    }
}

public void btn_StoreBackClick()
{
    ASFTFInGameStore.HideStore();

    Panel_MainMenu.transform.position = new Vector3(Panel_MainMenu.transform.position.x, Panel_MainMenu.transform.position.y - 10000, 0);
    Panel_Store.transform.position = new Vector3(Panel_Store.transform.position.x, Panel_Store.transform.position.y - 10000, 0);
}

public void btn_BuyNoAdsClick()
{
	if(ASFTFInGameStore.checkItemBalance("no_ads_product") > 0)
	{
		GameObject.Find("btn_NoAds").GetComponent<Button>().interactable = false;
	}
	else
	{
		ASFTFInGameStore.buyItem("no_ads_product");
	}
}

// Restore purchases
public void btn_RestorePurchasesClick()
{
	SoomlaStore.RefreshInventory();
	SoomlaStore.RestoreTransactions();
	SoomlaStore.RefreshInventory();
	btn_StoreBackClick();
}

// Sign into your Google Play account
public void googlePlayAuthenticate()
{
	if(!locked)
	{
		Social.localUser.Authenticate((bool success) =>
		                              {
			if(success)
			{
				Debug.Log("Authentication successful");
				PlayerPrefs.SetInt("GooglePlayActive", 1);
				string userInfo = Social.localUser.userName + " | \nUser ID: " + Social.localUser.id;
				Debug.Log(userInfo);

				txt_PlayerName.enabled = true;
				txt_PlayerName.text = Social.localUser.userName;
			
				btn_GooglePlayLogin.transform.position = new Vector3(btn_GooglePlayLogin.transform.position.x + 10000, btn_GooglePlayLogin.transform.position.y, btn_GooglePlayLogin.transform.position.z);
				btn_Leaderboard.transform.position = new Vector3(btn_Leaderboard.transform.position.x - 10000, btn_Leaderboard.transform.position.y, btn_Leaderboard.transform.position.z);
				btn_Achievements.transform.position = new Vector3(btn_Achievements.transform.position.x - 10000, btn_Achievements.transform.position.y, btn_Achievements.transform.position.z);
				
				GameObject.Find("txt_Stats_MultiPlayer").GetComponent<Text>().enabled = false;
				GameObject.Find("txt_Stats_SinglePlayer").GetComponent<Text>().enabled = false;
				GameObject.Find("txt_Stats_SinglePlayerWon").GetComponent<Text>().enabled = false;
				GameObject.Find("txt_Stats_MultiPlayerWon").GetComponent<Text>().enabled = false;
			}
			else
			{
				PlayerPrefs.SetInt("GooglePlayActive", 0);
				Debug.Log("Authentication failed");
				txt_PlayerName.enabled = false;
			}
		});
	}
}

// Show the leaderboard
public void showLeaderBoard()
{
   Social.ShowLeaderboardUI();
}

// Show your accomplishments
public void showAchievements()
{
   Social.ShowAchievementsUI();
}

// Load Level 1
public void LoadSinglePlayerLevel1()
{
    Application.LoadLevel("ASFTF_SP_Level1");
}

// Load Level 2
public void LoadSinglePlayerLevel2()
{
    Application.LoadLevel("ASFTF_SP_Level2");
}

// Load Level 3
public void LoadSinglePlayerLevel3()
{
    Application.LoadLevel("ASFTF_SP_Level3");
}

// Load Level 4
public void LoadSinglePlayerLevel4()
{
    Application.LoadLevel("ASFTF_SP_Level4");
}

// Load Small Wide Open Level
public void LoadSinglePlayerWideOpenSmall()
{
    Application.LoadLevel("ASFTF_SP_WideOpen_Small");
}

// Load Wide Open Level
public void LoadSinglePlayerWideOpen()
{
    Application.LoadLevel("ASFTF_SP_WideOpen");
}

// Load Two Hills Level
public void LoadSinglePlayerTwoHills()
{
    Application.LoadLevel("ASFTF_SP_TwoHills");
}

// Load Big Hill Level
public void LoadSinglePlayerBigHill()
{
    Application.LoadLevel("ASFTF_SP_BigHill");
}

// Load Wide Open Endless Blue Level
public void LoadSinglePlayerWideOpenEndlessBlue()
{
    Application.LoadLevel("ASFTF_SP_WideOpen_Endless_Blue");
}

// Load Wide Open Crush The Fort Level
public void LoadSinglePlayerWideOpenCrushTheFort()
{
    Application.LoadLevel("ASFTF_SP_WideOpen_CrushTheFort");
}

// Main Menu Button Hover
public void MainMenuButtonOver(Button currentButton)
{
	RectTransform rectTrans = currentButton.GetComponent<RectTransform>();
	
	rectTrans.offsetMin = new Vector2(5, rectTrans.offsetMin.y);
	rectTrans.offsetMax = new Vector2(-5, rectTrans.offsetMax.y);
	
	return ;
}

// Main Menu Button Hover Exit
public void MainMenuButtonOut(Button currentButton)
{
	RectTransform rectTrans = currentButton.GetComponent<RectTransform>();
	
	rectTrans.offsetMin = new Vector2(20, rectTrans.offsetMin.y);
	rectTrans.offsetMax = new Vector2(-20, rectTrans.offsetMax.y);
	
	return ;
}

// Turn music on or off
public void toggleMusic()
{
    if(PlayerPrefs.GetInt("Music") == 0)
    {
        PlayerPrefs.SetInt("Music", 1);
        musicAudioSource.mute = false;
        btn_Music.transform.FindChild("Music").GetComponent<Image>().color = new Color(0, 0, 0, 1);
    }
    else
    {
        PlayerPrefs.SetInt("Music", 0);
        musicAudioSource.mute = true;
        btn_Music.transform.FindChild("Music").GetComponent<Image>().color = new Color(255, 0, 0, 1);
    }
}

// Turn sound on or off
public void toggleSound()
{
    if(PlayerPrefs.GetInt("Sound") == 0)
    {
        PlayerPrefs.SetInt("Sound", 1);
        AudioListener.volume = 1;
        btn_Sound.gameObject.transform.FindChild("SoundWaves").GetComponent<Image>().enabled = true;	
    }
    else
    {
        PlayerPrefs.SetInt("Sound", 0);
        AudioListener.volume = 0;
        btn_Sound.gameObject.transform.FindChild("SoundWaves").GetComponent<Image>().enabled = false;		
    }
}
}
