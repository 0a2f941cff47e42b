/*
 * Runs a scripted single-player tutorial level as a step machine driven from Update. Start spawns
 * a faction-1 spawner through the network manager and keeps it as AISpawner. Update then attaches
 * EnemySpawnerAI to the faction-1 spawner and finds the faction-0 player spawner. Once AISpawner
 * reports setupComplete, Update walks currentStep upward from 0: it hides and reveals HUD buttons
 * by moving them off and on screen, pins credits, moves the camera and rewrites the tutorial
 * panel. Waiting steps advance either on a game condition or when continueTutorial adds one to
 * currentStep. PlayerPrefs holds the play counters, the tooltip setting and the level-completed
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Advertisements;

/// <summary>
/// Level-2 scenario; its only override of SinglePlayerScenario is logSinglePlayerWin.
/// </summary>
public class SinglePlayer_Level2 : SinglePlayerScenario {
    public NetworkManager_SinglePlayer currentNetworkManager;
    /// <summary>
    /// Set once EnemySpawnerAI has been attached, so the two-spawner search in Update stops
    /// running.
    /// </summary>
    bool AISet;
    /// <summary>
    /// Guards the one-time increment of SinglePlayerGameCount after the first 60 seconds of the
    /// level.
    /// </summary>
    bool gameCounterIncremented;
    /// <summary>
    /// Keeps logSinglePlayerWin from adding more than one win per instance of this scenario.
    /// </summary>
    bool gameWinCounterIncremented;




    /// <summary>
    /// Assigned in Start to the spawner created there with faction 1. The step machine treats it as
    /// the enemy side and runs no step until its setupComplete is true.
    /// </summary>
    public Spawner AISpawner;
    /// <summary>
    /// Filled lazily in Update with a faction-0 spawner. The credit pinning dereferences it from
    /// step 0 on, so it must already be found by the time AISpawner.setupComplete is true.
    /// </summary>
    public Spawner playerSpawner;

    public RectTransform pnl_Tutorial;
    public Text txt_Tutorial;
    public Button btn_Continue;
    public GameObject exclamationMark;
    /// <summary>
    /// Steps 0, 1, 3, 5, 8, 12 and 14 advance themselves, and 7 and 9 advance on game conditions.
    /// Steps 2, 4, 6, 10, 11 and 13 move on only through continueTutorial. After step 14 the value
    /// rests at 15, where no step block matches.
    /// </summary>
    public int currentStep = 0;
    public CameraControl camera_Main;
    /// <summary>
    /// Must be read before the first Update, because Update writes 0 to the same key on every
    /// frame.
    /// </summary>
    int prevToolTipSetting;

    /// <summary>
    /// Passed to Social.ReportProgress with progress 100 once the enemy has no snowforts left.
    /// </summary>
    public string achievementID = "";


    /// <summary>
    /// Creates the player prefab at the origin, spawns it on the server and sets it up as faction 1
    /// with 2000 credits and AI off. Update later turns AI on for the faction-1 spawner, and the
    /// step machine overwrites these credits with 1500 until step 7.
    /// </summary>
    void Start() {
        GameObject go = (GameObject)Instantiate(currentNetworkManager.playerPrefab, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
        NetworkServer.Spawn(go);
        go.GetComponent<Spawner>().faction = 1;
        go.GetComponent<Spawner>().AI = false;
        go.GetComponent<Spawner>().credits = 2000;

        prevToolTipSetting = PlayerPrefs.GetInt("showToolTips");

        AISpawner = go.GetComponent<Spawner>();

    }

    /// <summary>
    /// Shows the button by setting its local y to 20. Hiding moves it away rather than deactivating
    /// it, so waiting steps call this on every frame they wait.
    /// </summary>
    void showContinueButton() {
        btn_Continue.transform.localPosition = new Vector3(btn_Continue.transform.localPosition.x, 20, 1);
    }
    /// <summary>
    /// Hides the button by setting its world-space y to 20000, whereas showContinueButton works in
    /// local space.
    /// </summary>
    void hideContinueButton() {
        btn_Continue.transform.position = new Vector3(btn_Continue.transform.position.x, 20000, 1);
    }



    /// <summary>
    /// The step blocks are separate ifs in ascending order, so a step that advances lets the next
    /// block run in the same frame. For example, on the first setup frame steps 0 and 1 both fire
    /// and step 2's panel is already shown.
    /// </summary>
    void Update() {
        if (!AISet) {
            // Waits until exactly two spawners exist. Each faction-1 spawner gets AI on and an
            // EnemySpawnerAI with activeAI false, so the enemy stays idle until step 14 activates
            // it.
            Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
            if (spawners.Length == 2) {
                foreach (Spawner spaw in spawners) {
                    if (spaw.faction == 1) {
                        spaw.AI = true;
                        spaw.gameObject.AddComponent<EnemySpawnerAI>();
                        AISet = true;
                        spaw.gameObject.GetComponent<EnemySpawnerAI>().activeAI = false;
                    }
                }
            }
        }
        // If more than one faction-0 spawner exists, the last one returned by the search is kept.
        if (playerSpawner == null) {
            Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
            foreach (Spawner spaw in spawners) {
                if (spaw.faction == 0) {
                    playerSpawner = spaw;
                }

            }
        }

        if (!gameCounterIncremented) {
            // Counted once per level, and only if the level stays open beyond 60 seconds.
            if (Time.timeSinceLevelLoad > 60) {
                gameCounterIncremented = true;
                PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
            }
        }

        // Tooltips are forced off every frame; prevToolTipSetting holds the value read in Start,
        // which OnDestroy puts back.
        PlayerPrefs.SetInt("showToolTips", 0);

        if (AISpawner.setupComplete) {
            string objectName;
            // On every frame of steps 0 to 4, all build and ability buttons are pushed to y 10000,
            // off screen. Later steps bring a subset back to y 10. GameObject.Find only finds
            // active objects, so each named button must exist and be active here.
            if (currentStep < 5) {
                objectName = "btn_Hurler";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10000, -10000);
                objectName = "btn_Defender";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10000, -10000);
                objectName = "btn_Builder";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10000, -10000);
                objectName = "btn_Catapult";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10000, -10000);
                objectName = "btn_Snowfort";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10000, -10000);
                objectName = "btn_Snowman";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10000, -10000);
                objectName = "btn_RequestMedic";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10000, -10000);
                objectName = "btn_RequestTransport";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10000, -10000);
                objectName = "btn_PiercingCold";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10000, -10000);
                objectName = "btn_FlashFreeze";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10000, -10000);
                objectName = "btn_EmergencyFieldPromotion";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10000, -10000);
            }

            // Both sides' credits are reset on every frame before step 7, so anything spent during
            // the intro is refilled on the next frame. From step 7 on, credits run freely.
            if (currentStep < 7) {
                AISpawner.credits = 1500;
                playerSpawner.credits = 1200;
            }


            // Leaves only slot 0 open on each enemy fort; step 12 reopens all four.
            if (currentStep == 0) {
                foreach (SnowFort fort in AISpawner.spawnedSnowForts) {
                    fort.slots[0].closed = false;
                    fort.slots[1].closed = true;
                    fort.slots[2].closed = true;
                    fort.slots[3].closed = true;
                }
                currentStep = 1;
            }

            if (currentStep == 1) {
                // Mutes the enemy spawner's audio for the tutorial; step 14 raises it to 0.5.
                AISpawner.GetComponent<AudioSource>().volume = 0.0f;
                currentStep = 2;
            }

            if (currentStep == 2) {
                // Zeroes the health of every block of the first enemy fort on each frame of step
                // 2, while the panel waits for continueTutorial.
                SnowFort fort = (SnowFort)AISpawner.spawnedSnowForts[0];
                foreach (SnowBlock block in fort.blocks) {
                    block.health = 0;
                }
                pnl_Tutorial.gameObject.SetActive(true);
                txt_Tutorial.text = "Commander! Scouts are reporting that the enemy is approaching a snowfort we've recently captured!\n\nIt looks like they want it back!";
                showContinueButton();
            }

            if (currentStep == 3) {
                SnowFort fort = (SnowFort)playerSpawner.spawnedSnowForts[0];
                fort.hideInterface();
                pnl_Tutorial.gameObject.SetActive(false);
                // Starts a camera move toward maxX, passing the current time. Step 4 then polls
                // until x exceeds maxX - 10; with maxX 100, its text appears once x passes 90.
                camera_Main.movetoXPosition(camera_Main.maxX, Time.time);
                currentStep += 1;
            }

            if (currentStep == 4) {
                Vector3 cameraPos = camera_Main.transform.position;
                if (cameraPos.x > camera_Main.maxX - 10) {
                    SnowFort fort = (SnowFort)playerSpawner.spawnedSnowForts[0];
                    fort.hideInterface();
                    pnl_Tutorial.gameObject.SetActive(true);
                    txt_Tutorial.text = "They've already began constructing a base! We need to prepare our defenses!";
                    showContinueButton();
                }
            }

            if (currentStep == 5) {
                pnl_Tutorial.gameObject.SetActive(false);
                // Same pattern toward minX: step 6 shows its text once x drops below minX + 10.
                camera_Main.movetoXPosition(camera_Main.minX, Time.time);
                currentStep += 1;
            }

            if (currentStep == 6) {
                Vector3 cameraPos = camera_Main.transform.position;
                if (cameraPos.x < camera_Main.minX + 10) {
                    SnowFort fort = (SnowFort)playerSpawner.spawnedSnowForts[0];
                    fort.hideInterface();
                    camera_Main.movetoXPosition(camera_Main.minX, Time.time);
                    pnl_Tutorial.gameObject.SetActive(true);
                    txt_Tutorial.text = "First, let's upgrade our snowfort. Increasing it's income, and defensive spots as well as increasing the the number of soldiers we can field.";
                    showContinueButton();
                }
            }



            if (currentStep == 7) {
                SnowFort fort = (SnowFort)playerSpawner.spawnedSnowForts[0];
                fort.showFortInterface();
                txt_Tutorial.text = "This upgrade button will increase the size of you snowfort. <b>Use it to upgrade your snowfort.</b> It's crucial to note that the fort doesn't count towards income or the number of soldiers you can field while it's in an unbuilt stage.";
                // Toggles the outline of txt_SoldierCount on every 30th frame, giving a 60-frame
                // blink cycle. Steps 9 and 10 repeat the toggle, and step 11 leaves the outline
                // on.
                if (Time.frameCount % 30 == 0) {
                    GameObject text = GameObject.Find("txt_SoldierCount");
                    Outline outline = text.GetComponent<Outline>();
                    if (outline.enabled) {
                        outline.enabled = false;
                    }
                    else {
                        outline.enabled = true;
                    }
                }



                // Places the exclamation mark one unit above the fort's upgrade button. From step
                // 8 on it is parked at 10000.
                exclamationMark.transform.position = new Vector3(fort.btn_Upgrade.transform.position.x, fort.btn_Upgrade.transform.position.y + 1, fort.btn_Upgrade.transform.position.z);
                // The continue button is hidden here, so only the upgrade, seen as fort.level
                // reaching 2, moves the tutorial on.
                hideContinueButton();
                if (fort.level == 2)
                    currentStep += 1;
            }

            if (currentStep == 8) {
                exclamationMark.transform.position = new Vector3(10000, 10000, 10000);
                txt_Tutorial.text = "Next, <b>send a builder to make the changes.</b> Note that the maximum number of soldiers you can field has dropped from 5 down to 2.";
                string tempObjectName = "btn_Builder";
                // Brings the builder button back to y 10, z -100, the on-screen position used for
                // every revealed button.
                GameObject.Find(tempObjectName).transform.position = new Vector3(GameObject.Find(tempObjectName).transform.position.x, 10, -100);
                currentStep += 1;
            }



            if (currentStep == 9) {
                // Advances as soon as the player has any spawned soldier and, in the same frame,
                // has the enemy spawn a soldier with argument 1. Because the step changes, that
                // spawn is issued only once.
                if (playerSpawner.spawnedSoldiers.Count > 0) {
                    currentStep += 1;
                    AISpawner.Cmd_SpawnSoldier(1);
                }

                if (Time.frameCount % 30 == 0) {
                    GameObject text = GameObject.Find("txt_SoldierCount");
                    Outline outline = text.GetComponent<Outline>();
                    if (outline.enabled) {
                        outline.enabled = false;
                    }
                    else {
                        outline.enabled = true;
                    }
                }
            }


            if (currentStep == 10) {
                exclamationMark.transform.position = new Vector3(10000, 10000, 10000);
                txt_Tutorial.text = "Great. Again... Note that while a SnowFort is being upgraded it doesn't generate revenue and it can't be populated. <b>It is crucual to get a builder to it ASAP.</b>";
                showContinueButton();
                if (Time.frameCount % 30 == 0) {
                    GameObject text = GameObject.Find("txt_SoldierCount");
                    Outline outline = text.GetComponent<Outline>();
                    if (outline.enabled) {
                        outline.enabled = false;
                    }
                    else {
                        outline.enabled = true;
                    }
                }
            }


            if (currentStep == 11) {
                GameObject text = GameObject.Find("txt_SoldierCount");
                Outline outline = text.GetComponent<Outline>();
                outline.enabled = true;
                exclamationMark.transform.position = new Vector3(10000, 10000, 10000);
                txt_Tutorial.text = "It's probably a good idea to build some more snowmen and snowforts before the enemy soldiers get here.";
                string tempObjectName = "btn_Snowman";
                GameObject.Find(tempObjectName).transform.position = new Vector3(GameObject.Find(tempObjectName).transform.position.x, 10, -100);
                tempObjectName = "btn_Snowfort";
                GameObject.Find(tempObjectName).transform.position = new Vector3(GameObject.Find(tempObjectName).transform.position.x, 10, -100);
                showContinueButton();
            }

            if (currentStep == 12) {
                exclamationMark.transform.position = new Vector3(10000, 10000, 10000);
                txt_Tutorial.text = "Don't forget to keep an eye out for any approaching enemies while you build up your base.";
                AISpawner.Cmd_SpawnSoldier(0);
                // Reads the second entry of spawnedSoldiers right after the spawn call. The list
                // must already hold two soldiers and that entry must be a Hurler, or the index or
                // the cast throws. The hurler gets ammo 3, level 2 and a quarter more throwing
                // power, so 8 becomes 10.
                Hurler hurler = (Hurler)AISpawner.spawnedSoldiers[1];
                hurler.ammo = 3;
                hurler.level = 2;
                hurler.throwingPower = hurler.throwingPower * 1.25f;
                // Opens all four slots on each enemy fort, lifting the single-slot limit set at
                // step 0.
                foreach (SnowFort fort in AISpawner.spawnedSnowForts) {
                    fort.slots[0].closed = false;
                    fort.slots[1].closed = false;
                    fort.slots[2].closed = false;
                    fort.slots[3].closed = false;
                }
                objectName = "btn_Hurler";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10, -100);
                objectName = "btn_Defender";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10, -100);
                currentStep += 1;
            }

            if (currentStep == 13) {
                txt_Tutorial.text = "Defend your base and capture the enemy fort to win.\n\n Good Luck!";
                showContinueButton();
            }

            // Handover to normal play. It reveals the buttons, but the catapult, transport and
            // piercing-cold buttons stay where steps 0 to 4 put them. It then activates the enemy
            // AI with catapults disallowed and restores the enemy audio; with currentStep at 15,
            // this block runs once.
            if (currentStep == 14) {
                pnl_Tutorial.gameObject.SetActive(false);

                objectName = "btn_Hurler";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10, -100);
                objectName = "btn_Defender";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10, -100);
                objectName = "btn_Builder";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10, -100);
                objectName = "btn_Snowfort";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10, -100);
                objectName = "btn_Snowman";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10, -100);
                objectName = "btn_RequestMedic";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10, -100);
                objectName = "btn_FlashFreeze";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10, -100);
                objectName = "btn_EmergencyFieldPromotion";
                GameObject.Find(objectName).transform.position = new Vector3(GameObject.Find(objectName).transform.position.x, 10, -100);
                currentStep += 1;

                Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
                foreach (Spawner spaw in spawners) {
                    if (spaw.faction == 1) {
                        spaw.gameObject.GetComponent<EnemySpawnerAI>().activeAI = true;
                        spaw.gameObject.GetComponent<EnemySpawnerAI>().allowCatapults = false;
                    }
                }
                AISpawner.GetComponent<AudioSource>().volume = 0.5f;
            }



            // Checked on every frame after setup, whatever the step. The completed flag is written
            // and the achievement reported on each frame while the enemy has no forts.
            if (AISpawner.spawnedSnowForts.Count == 0) {
                PlayerPrefs.SetInt("SP_Level2Completed", 1);

                Social.ReportProgress(achievementID, 100, (bool success) => {
                });
            }


        }

    }

    /// <summary>
    /// Adds one to currentStep whatever step is active; the waiting steps rely on it to move on.
    /// </summary>
    public void continueTutorial() {
        currentStep += 1;
    }





    /// <summary>
    /// Adds one to SinglePlayerGameWins at most once per instance, however often it is called.
    /// </summary>
    public override void logSinglePlayerWin() {
        if (!gameWinCounterIncremented) {
            gameWinCounterIncremented = true;
            PlayerPrefs.SetInt("SinglePlayerGameWins", PlayerPrefs.GetInt("SinglePlayerGameWins") + 1);
        }
    }







    /// <summary>
    /// Hover feedback for the leave button: shows its label and turns its child Image 180 degrees
    /// about z. MainMenuOut hides the label and turns the image back to 90.
    /// </summary>
    public void MainMenuOver() {
        GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = true;
        GameObject.Find("btn_LeaveGame").transform.FindChild("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.AngleAxis(180, Vector3.forward);

    }


    public void MainMenuOut() {
        GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = false;
        RectTransform trans = GameObject.Find("btn_LeaveGame").transform.FindChild("Image").GetComponent<Image>().rectTransform;
        trans.localRotation = Quaternion.AngleAxis(90, Vector3.forward);
    }

    /// <summary>
    /// Stops the client and host, then shuts down and re-initialises NetworkTransport before
    /// loading the Main scene, so the menu starts with a fresh transport layer.
    /// </summary>
    public void MainMenu() {

        currentNetworkManager.StopClient();
        currentNetworkManager.StopHost();
        NetworkTransport.Shutdown();
        NetworkTransport.Init();
        Application.LoadLevel("Main");
    }

    /// <summary>
    /// Keeps the forced-off tooltip value from outlasting this level.
    /// </summary>
    void OnDestroy() {
        PlayerPrefs.SetInt("showToolTips", prevToolTipSetting);
    }
}
