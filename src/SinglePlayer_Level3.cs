/*
 * Runs a scripted single-player tutorial level in which the player steers a lone builder past
 * enemy forts by switching a path control point and then calling a rocket sled. Start spawns a
 * networked spawner with faction 1 and keeps it as AISpawner. Update later finds the faction-0
 * spawner as playerSpawner and turns the faction-1 one into a passive AI. Once AISpawner reports
 * setup complete, Update drives a step machine on currentStep: some steps act and advance by
 * themselves, while others show a message and wait for continueTutorial or for a game condition.
 * Update also fixes both sides' credits every frame and, after step 10, checks the win and loss
 * conditions.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;

public class SinglePlayer_Level3 : SinglePlayerScenario
{
    public NetworkManager_SinglePlayer currentNetworkManager;
    /// <summary>
    /// Set once the faction-1 spawner has been given its EnemySpawnerAI, so that search stops.
    /// </summary>
    bool AISet = false;
    /// <summary>
    /// Guards the played-games counter so it is incremented at most once per level instance; the
    /// next field does the same for wins.
    /// </summary>
    bool gameCounterIncremented = false;
    bool gameWinCounterIncremented = false;
    public Spawner AISpawner;
    public Spawner playerSpawner;
    public RectTransform pnl_Tutorial;
    public Text txt_Tutorial;
    public Button btn_Continue;
    public GameObject exclamationMark;
    /// <summary>
    /// Tutorial step, 0 through 20. Update advances the self-running steps, and continueTutorial
    /// advances the message steps.
    /// </summary>
    public int currentStep = 0;
    public Button btn_PathController;
    public CameraControl camera_Main;
    /// <summary>
    /// Holds the tooltip setting read in Start, so OnDestroy can write it back after Update has
    /// forced it to 0.
    /// </summary>
    int prevToolTipSetting;
    /// <summary>
    /// Reported with 100 percent progress both by the win check in Update and by
    /// logSinglePlayerWin; it is empty by default.
    /// </summary>
    public String achievementID = String.Empty;
    // Use this for initialization
    void Start()
    {
        //Spawn the player spawner
        GameObject newPlayerSpawner = GameObject.Instantiate(currentNetworkManager.playerPrefab, new Vector3(0.0f, 0.0f, 0.0f), new Quaternion(0, 0, 0, 0)) as GameObject;
        NetworkServer.Spawn(newPlayerSpawner);
        newPlayerSpawner.GetComponent<Spawner>().faction = 1;
        newPlayerSpawner.GetComponent<Spawner>().AI = false;
        newPlayerSpawner.GetComponent<Spawner>().credits = 2000;
        prevToolTipSetting = PlayerPrefs.GetInt("showToolTips");
        // The spawner created here has faction 1 and is kept as AISpawner, and Update later gives
        // it the AI component. The player's faction-0 spawner is found in Update instead.
        AISpawner =  newPlayerSpawner.GetComponent<Spawner>();
    }

    void showContinueButton()
    {
        // Shows the continue button by moving it back to local y 20. The button is never
        // deactivated, only moved.
        btn_Continue.transform.localPosition = new Vector3(btn_Continue.transform.localPosition.x, 20, 1);
    }

    void hideContinueButton()
    {
        // Hides the continue button by moving it far off-screen to world y 20000.
        btn_Continue.transform.position = new Vector3(btn_Continue.transform.position.x, 20000f, 1f);
    }

    // Update is called once per frame
    void Update()
    {

        if(AISet == false)
        {
            Spawner[] spawnersList = (Spawner[])FindObjectsOfType(typeof(Spawner));
            // Waits until exactly two spawners exist, so the AI is attached only after the second
            // spawner has appeared. With one spawner, or three or more, nothing happens this
            // frame.
            if (spawnersList.Length == 2)
            {
                //This is not the player spawner, must be AI
                foreach (Spawner currentSpawner in spawnersList)
                {
                    if (currentSpawner.faction == 1)
                    {
                        currentSpawner.AI = true;
                        currentSpawner.gameObject.AddComponent<EnemySpawnerAI>();
                        AISet = true;
                        // The AI component is added with activeAI false, and the script itself
                        // spawns the AI soldiers at step 1.
                        currentSpawner.gameObject.GetComponent<EnemySpawnerAI>().activeAI = false;
                    }
                }
            }
        }

        if (playerSpawner == null)
        {
            // Searched every frame until a faction-0 spawner is found. If several exist, the last
            // one in the list is kept.
            Spawner[] spawnersList = (Spawner[])FindObjectsOfType(typeof(Spawner));
            foreach (Spawner currentSpawner in spawnersList)
            {
                if (currentSpawner.faction == 0)
                {
                    playerSpawner = currentSpawner;
                }
            }
        }

        

        // Counts the game as played only after 60 seconds in the level.
        if(gameCounterIncremented == false && Time.timeSinceLevelLoad > 60)
        {
            gameCounterIncremented = true;
            PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
        }

        

        // Tooltips are forced off every frame while the level runs; Start keeps the old value in
        // prevToolTipSetting, and OnDestroy puts it back.
        PlayerPrefs.SetInt("showToolTips", 0);
        // Nothing below runs until the AI spawner finishes setup. From here on, playerSpawner is
        // used without a null check.
        if(AISpawner.setupComplete)
        {
            // Before step 15, muting both spawners, slowing the builder and hiding the unit
            // buttons are reapplied every frame.
            if (currentStep < 15)
            {
                AISpawner.GetComponent<AudioSource>().volume = 0.0f;
                playerSpawner.GetComponent<AudioSource>().volume = 0.0f;

                if(playerSpawner.spawnedSoldiers.Count > 0)
                {
                    Soldier newSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
                    newSoldier.walkForce = 1.5f;
                    // The first player soldier walks at 1.5 and is marked blocked once it is past
                    // x = -33.
                    if(newSoldier.transform.position.x > -33)
                    {
                        newSoldier.blocked = true;
                    }
                    
                }

                if (btn_PathController == null)
                {
                    btn_PathController = GameObject.Find("btn_PathControl0").GetComponent<Button>();
                }
                // Disabled every frame here. Step 14 sets it back to true later in the same frame,
                // so the button is usable only at that step.
                btn_PathController.interactable = false;


                String buttonName = "btn_Hurler";
                // Only btn_Hurler is checked for existence. When it exists, every listed button is
                // moved off-screen to y 10000, z -10000 in the same pass.
                if (GameObject.Find(buttonName) != null)
                {
                    GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);

                    buttonName = "btn_Defender";
                    GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);

                    buttonName = "btn_Builder";
                    GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);

                    buttonName = "btn_Catapult";
                    GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);

                    buttonName = "btn_Snowfort";
                    GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);

                    buttonName = "btn_Snowman";
                    GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);

                    buttonName = "btn_RequestMedic";
                    GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);

                    buttonName = "btn_RequestTransport";
                    GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);

                    buttonName = "btn_PiercingCold";
                    GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);

                    buttonName = "btn_FlashFreeze";
                    GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);

                    buttonName = "btn_EmergencyFieldPromotion";
                    GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);
                }
                
            }
            // Credits are overwritten every frame, so neither side holds more than these amounts
            // at the start of a frame.
            AISpawner.credits = 250;
            playerSpawner.credits = 125;
            // Step 0 runs once. It sets the camera's minX to -30 and maxX to 25 and puts the
            // player spawner at x -36. For each existing AI fort it opens slots 0 and 1 and closes
            // slots 2 and 3. It then places one more AI fort at x 30 through the spawner's own
            // placement fields and placeFort.
            if (currentStep == 0)
            {
                camera_Main.minX = -30;
                playerSpawner.transform.position = new Vector3(-36, playerSpawner.transform.position.y, playerSpawner.transform.position.z);
                foreach(SnowFort currentFort in AISpawner.spawnedSnowForts)
                {
                    currentFort.slots[0].closed = false;
                    currentFort.slots[1].closed = false;
                    currentFort.slots[2].closed = true;
                    currentFort.slots[3].closed = true;
                }
                SnowFort unmanncedFort = (SnowFort)AISpawner.spawnedSnowForts[0];
                GameObject snowFort = GameObject.Instantiate(AISpawner.fortPrefab, new Vector3(30f, 0f, -10), new Quaternion(0, 0, 0, 0)) as GameObject;
                SnowFort newFort = snowFort.GetComponent<SnowFort>();
                newFort.faction = AISpawner.faction;
                AISpawner.currentSelection = snowFort;
                AISpawner.placing = true;
                newFort.currentPosition = new Vector3(30, AISpawner.transform.position.y, -10);
                AISpawner.placeFort(true);
                camera_Main.maxX = 25;

                currentStep++;
            }
            if (currentStep <= 10)
            {
                btn_PathController.interactable = false;
            }
            // Step 1 moves the AI spawner 5 units toward negative x. It spawns two AI soldiers of
            // type 0 and one player soldier of type 1, and the later steps read that soldier as
            // spawnedSoldiers[0].
            if (currentStep == 1)
            {
                AISpawner.transform.position = new Vector3(AISpawner.transform.position.x - 5.0f, AISpawner.transform.position.y, AISpawner.transform.position.z);
                AISpawner.Cmd_SpawnSoldier(0);
                AISpawner.Cmd_SpawnSoldier(0);
                playerSpawner.Cmd_SpawnSoldier(1);
                currentStep++;
            }

            // Steps 2, 4, 6, 8, 9, 11 and 13 only set text and show the continue button, and they
            // stay put until continueTutorial advances them. Steps 3, 5, 10 and 12 pan the camera
            // and advance at once. Because the step checks run in order within one frame, a step
            // that advances falls straight into the next step's block.
            if(currentStep == 2)
            {
                pnl_Tutorial.gameObject.SetActive(true);
                txt_Tutorial.text = "One of our builders is stuck a short way behind enemy lines.";
                showContinueButton();
            }

            if (currentStep == 3)
            {
                // movetoXPosition is given the target x and the current time.
                camera_Main.movetoXPosition(-2.0f, Time.time);
                currentStep++;
            }


            if (currentStep == 4)
            {
                // Hides the interface of the player's first fort while the enemy forts are shown.
                SnowFort playerFort = (SnowFort)playerSpawner.spawnedSnowForts[0];
                playerFort.hideInterface();
                txt_Tutorial.text = "Our scouts have reported two forts in our way. A manned one...";
                SnowFort firstFort = (SnowFort)AISpawner.spawnedSnowForts[0];
                // Places the marker 3 units above the first AI fort.
                exclamationMark.transform.position = new Vector3(firstFort.transform.position.x, firstFort.transform.position.y + 3, firstFort.transform.position.z);
                showContinueButton();
            }

            if (currentStep == 5)
            {
                // Pans to the AI fort at index 1, and step 6 places the marker above that same
                // fort.
                SnowFort secondFort = (SnowFort)AISpawner.spawnedSnowForts[1];
                camera_Main.movetoXPosition(secondFort.transform.position.x, Time.time);
                currentStep++;
            }

            if (currentStep == 6)
            {

                SnowFort secondFort = (SnowFort)AISpawner.spawnedSnowForts[1];
                exclamationMark.transform.position = new Vector3(secondFort.transform.position.x, secondFort.transform.position.y + 3, secondFort.transform.position.z);
                txt_Tutorial.text = "Our scouts have reported two forts in our way. A manned one... And this unmanned one.";
                showContinueButton();
            }

            if (currentStep == 7)
            {
                exclamationMark.transform.position = new Vector3(10000, 10000, 10000);
                txt_Tutorial.text = "If we can get the builder to this unmanned one, the way is clear.";
                showContinueButton();
            }


            // This second step-7 block pans back to x -2 and advances to step 8 in the same frame,
            // so step 8's block also runs before the frame ends.
            if (currentStep == 7)
            {
                camera_Main.movetoXPosition(-2.0f, Time.time);
                currentStep++;
            }

            if (currentStep == 8)
            {
                

                SnowFort firstFort = (SnowFort)AISpawner.spawnedSnowForts[0];
                exclamationMark.transform.position = new Vector3(firstFort.transform.position.x, firstFort.transform.position.y + 3, firstFort.transform.position.z);

                txt_Tutorial.text = "Unfortunately, those two hurlers will destroy our soldier if it gets into range.";
                showContinueButton();
            }

            if (currentStep == 9)
            {
                txt_Tutorial.text = "Fortunately, we can take a different route and get there safely.";
                showContinueButton();
            }

            if(currentStep == 10)
            {
                camera_Main.movetoXPosition(-27f, Time.time);
                currentStep++;
            }

            if(currentStep == 11)
            {
                exclamationMark.transform.position = new Vector3(-26.63f, 0, 0);
                txt_Tutorial.text = "This is a path control point.";
                btn_PathController.interactable = false;
                exclamationMark.transform.position = new Vector3(-26.63f, 0.1f, 0);
                showContinueButton();
            }

            if(currentStep == 12)
            {
                camera_Main.movetoXPosition(-27f, Time.time);
                currentStep++;
            }

            if (currentStep == 13)
            {
                btn_PathController.interactable = false;
                txt_Tutorial.text = "This is a path control point. Clicking the control point determines what route your soldiers will take.";
                showContinueButton();
            }

            if(currentStep == 14)
            {
                txt_Tutorial.text = "Click the control point so that the arrow points up the hill.";
                // The continue button is hidden, so only the path control change can move this
                // step on.
                btn_PathController.interactable = true;
                hideContinueButton();
                GameObject pathMarker = GameObject.Find("pathControlStartMarker0-0");
                // Advances only when pathControlStartMarker0-0 exists, has a
                // PathControlBoundaryMarker and reports currentDirection 1. The text ties that
                // value to the arrow pointing up the hill.
                if(pathMarker != null && pathMarker.GetComponent<PathControlBoundaryMarker>() != null && pathMarker.GetComponent<PathControlBoundaryMarker>().currentDirection == 1)
                {
                    currentStep++;
                }
            }

            // Step 15 closes the panel and moves the marker away. From here on, the per-frame
            // block guarded by currentStep < 15 no longer runs.
            if (currentStep == 15)
            {
                pnl_Tutorial.gameObject.SetActive(false);
                exclamationMark.transform.position = new Vector3(10000, 10000, 10000);
                currentStep++;
            }

            // Step 16 waits until the builder passes x = -22; a currentLane other than 0 means the
            // other route was taken and picks the hopeful message. A fallen builder leaves it to
            // the loss check below.
            if(currentStep == 16 && playerSpawner.spawnedSoldiers.Count > 0)
            {
                Soldier newSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
                if(newSoldier.currentPosition.x > -22.0f)
                {
                    pnl_Tutorial.gameObject.SetActive(true);
                    if (newSoldier.currentLane != 0.0f)
                    {
                        txt_Tutorial.text = "Looks like that builder will make it.  Let's speed things up, there's a rocket sled available. Send it and it'll quickly bring that builder forward.";
                    }
                    else
                    {
                        txt_Tutorial.text = "Looks like that builder isn't going to make it.  There's a chance though.  If we send a rocket sled, it might get that builder to the snowfort in time turn this around.";
                    }
                    showContinueButton();

                    String currentButtonString = "btn_RequestTransport";
                    // While this message is up, transportReady is held false and energy is reset
                    // to 100 every frame.
                    playerSpawner.transportReady = false;
                    // Every 30th frame the transport button toggles between y 10, z -100 and y
                    // 10000, z -10000. Because the world y is compared to exactly 10, any other
                    // height counts as hidden, and the next toggle brings the button back to y 10.
                    if (Time.frameCount % 30 == 0)
                    {
                        if (GameObject.Find(currentButtonString).transform.position.y == 10)
                        {
                            GameObject.Find(currentButtonString).transform.position = new Vector3(GameObject.Find(currentButtonString).transform.position.x, 10000, -10000);
                        }
                        else
                        {
                            GameObject.Find(currentButtonString).transform.position = new Vector3(GameObject.Find(currentButtonString).transform.position.x, 10, -100);
                        }
                    }
                    playerSpawner.currentEnergy = 100;
                }
            }

            // Step 17, reached through continueTutorial, leaves the transport button on screen and
            // sets transportReady true.
            if(currentStep == 17)
            {
                String currentButtonString = "btn_RequestTransport";
                GameObject.Find(currentButtonString).transform.position = new Vector3(GameObject.Find(currentButtonString).transform.position.x, 10, -100);
                pnl_Tutorial.gameObject.SetActive(false);
                playerSpawner.transportReady = true;
 
                currentStep++;
            }

            // Step 18 waits for transportReady to become false. This script sets it false only at
            // steps 16 and 19.
            if(currentStep == 18 && playerSpawner.transportReady == false)
            {
                currentStep++;
            }

            if (currentStep == 19)
            {
                String currentButtonString = "btn_RequestTransport";
                playerSpawner.transportReady = false;
                // transportReady is held false until the next frame divisible by 30, which puts
                // the button back at y 10 and moves to step 20.
                if (Time.frameCount % 30 == 0)
                {
                    GameObject.Find(currentButtonString).transform.position = new Vector3(GameObject.Find(currentButtonString).transform.position.x, 10, -100);
                    currentStep++;
                }
            }

            // Step 20 is the last step; it keeps the marker away and the panel closed every frame.
            if(currentStep == 20)
            {
                exclamationMark.transform.position = new Vector3(10000, 10000, 10000);
                pnl_Tutorial.gameObject.SetActive(false);
            }

            // Win check: after step 10, once the AI has at most one fort left, the level is marked
            // completed in PlayerPrefs. The remaining AI forts are destroyed and live AI soldiers
            // get health 0. This repeats every frame while the condition holds, including the
            // achievement report.
            if(currentStep > 10 && AISpawner.spawnedSnowForts.Count <= 1)
            {

                PlayerPrefs.SetInt("SP_Level3Completed", 1);
                foreach (SnowFort currentFort in AISpawner.spawnedSnowForts)
                {
                    currentFort.destroy();
                }

                foreach (Soldier currentSoldier in AISpawner.spawnedSoldiers)
                {
                    if (currentSoldier != null)
                    {
                        currentSoldier.health = 0;
                    }
                }
                Social.ReportProgress(achievementID, 100f, (bool success) => { });
            }

            // Loss check: after step 10, any player soldier count other than one destroys the
            // player's forts. That count is 0 when the builder is gone, or 2 or more when other
            // soldiers exist.
            if(currentStep > 10 && playerSpawner.spawnedSoldiers.Count != 1)
            {
                foreach (SnowFort currentFort in playerSpawner.spawnedSnowForts)
                {
                    currentFort.destroy();
                }
            }

        }

    }
    /// <summary>
    /// Adds one to currentStep. The message steps rely on it; during a self-running step it pushes
    /// the sequence one step further.
    /// </summary>
    public void continueTutorial()
    {
        currentStep = currentStep + 1;
    }

    /// <summary>
    /// Counts a win and reports the achievement at most once per level instance.
    /// </summary>
    public override void logSinglePlayerWin()
    {
        if(gameWinCounterIncremented == false)
        {
            gameWinCounterIncremented = true;
            PlayerPrefs.SetInt("SinglePlayerGameWins", PlayerPrefs.GetInt("SinglePlayerGameWins") + 1);
            Social.ReportProgress(achievementID, 100f, (bool success) => { });
        }
        
    }

    

    /// <summary>
    /// On hover, shows the leave-game label and turns its image to 180 degrees. MainMenuOut hides
    /// the label and returns the image to 90 degrees.
    /// </summary>
    public void MainMenuOver()
    {
        GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = true;
        GameObject.Find("btn_LeaveGame").transform.FindChild("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.AngleAxis(180, Vector3.forward);

    }

    public void MainMenuOut()
    {
        GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = false;
        GameObject.Find("btn_LeaveGame").transform.FindChild("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.AngleAxis(90, Vector3.forward);
    }

    /// <summary>
    /// Stops the client and then the host, shuts down and reinitialises the low-level network
    /// transport, and loads the Main scene.
    /// </summary>
    public void MainMenu()
    {
        currentNetworkManager.StopClient();
        currentNetworkManager.StopHost();
        NetworkTransport.Shutdown();
        NetworkTransport.Init();
        Application.LoadLevel("Main");
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so if showToolTips was unset at Start, 0 is
    /// written back here.
    /// </summary>
    void OnDestroy()
    {
        PlayerPrefs.SetInt("showToolTips", prevToolTipSetting);
    }
}
