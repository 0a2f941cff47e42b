/*
 * Button handlers for promoting a soldier, identified by a network id, along one of six upgrade
 * paths chosen by upgradeIndex. makeUpgrade closes the soldier's interface, asks each Spawner of
 * the button's faction to send the upgrade command, and plays the first click sound once for each
 * such Spawner. showToolTip writes the cost, the soldier level times 100 credits, to the txt_TT
 * text and adds a description of the chosen path unless tooltips are turned off. hideToolTip
 * clears that text.
 */
using UnityEngine;
using UnityEngine.Networking;

using UnityEngine.UI;

public class UpgradeSoldierButton : MonoBehaviour {

    public NetworkInstanceId currentSoldierNetID;
    /// <summary>
    /// Selects the upgrade path, 0 to 5, each with its own tooltip text; any other value leaves the
    /// tooltip unchanged.
    /// </summary>
    public int upgradeIndex;
    /// <summary>
    /// Spawners are matched on this value rather than on local ownership, unlike the fort upgrade
    /// button.
    /// </summary>
    public int faction;

    /// <summary>
    /// Clips played by playSoundClick; index 0 is used after an upgrade.
    /// </summary>
    public AudioClip[] soundClicks;
    public AudioSource buttonAudio;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void makeUpgrade()
	{
        Debug.Log("Make Upgrade");

        GameObject soldierObject = ClientScene.FindLocalObject(currentSoldierNetID);

        if (soldierObject.GetComponent<Soldier>() != null)
        {
            soldierObject.GetComponent<Soldier>().hideInterface(false);
        }

        Spawner[] mySpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];

        foreach (Spawner spawner in mySpawners)
        {
            if (spawner.faction == faction)
            {
                spawner.Cmd_UpgradeSoldier(currentSoldierNetID, upgradeIndex);
                // The click plays once for each matching Spawner, so two Spawners of the same
                // faction give two clicks.
                playSoundClick(0);
            }
        }
    }

    public void showToolTip()
    {
        GameObject soldierObject = ClientScene.FindLocalObject(currentSoldierNetID);

        if (soldierObject.GetComponent<Soldier>() != null)
        {
            // Showing the tooltip also calls hideInterface(false) on the soldier, the same call
            // makeUpgrade makes.
            soldierObject.GetComponent<Soldier>().hideInterface(false);
        }

		Spawner[] mySpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		
		foreach (Spawner spawner in mySpawners)
		{

		  // The tooltip is written only if some Spawner has this faction; with several, the same
		  // text is written again for each one.
		  if(spawner.faction == faction)
		  {

              Text toolTipText = GameObject.Find("txt_TT").GetComponent<Text>();
              
              if (upgradeIndex == 0)
                {
                    // Only a preference value of 0 drops the description, and the cost is always
                    // shown; a missing key reads as 0, so a level 2 soldier with no preference
                    // saved shows "(200 credits)".
                    toolTipText.text = "(" + (soldierObject.GetComponent<Soldier>().level * 100) + " credits)" + ((PlayerPrefs.GetInt("showToolTips") == 0) ? string.Empty : " Promote this soldier, healing all damage and increasing max health.");
                }

                if (upgradeIndex == 1)
                {
                    toolTipText.text = "(" + (soldierObject.GetComponent<Soldier>().level * 100) + " credits)" + ((PlayerPrefs.GetInt("showToolTips") == 0) ? string.Empty : " Promote this soldier, healing all damage and increasing maximum attack range.");
                }

                if (upgradeIndex == 2)
                {
                    toolTipText.text = "(" + (soldierObject.GetComponent<Soldier>().level * 100) + " credits)" + ((PlayerPrefs.GetInt("showToolTips") == 0) ? string.Empty : " Promote this soldier, healing all damage and increasing the number of snowballs this soldier can pick up.");
                }

                if (upgradeIndex == 3)
                {
                    toolTipText.text = "(" + (soldierObject.GetComponent<Soldier>().level * 100) + " credits)" + ((PlayerPrefs.GetInt("showToolTips") == 0) ? string.Empty : " Promote this soldier, healing all damage and increasing the soldier's walk speed.");
                }

                if (upgradeIndex == 4)
                {
                    toolTipText.text = "(" + (soldierObject.GetComponent<Soldier>().level * 100) + " credits)" + ((PlayerPrefs.GetInt("showToolTips") == 0) ? string.Empty : " Promote this soldier, healing all damage and increasing the soldier's building speed.");
                }

                if (upgradeIndex == 5)
                {
                    toolTipText.text = "(" + (soldierObject.GetComponent<Soldier>().level * 100) + " credits)" + ((PlayerPrefs.GetInt("showToolTips") == 0) ? string.Empty : " Promote this soldier, healing all damage and increasing the soldier's accuracy.");
                }
                
            }
		}
    }

    public void hideToolTip()
    {
        Text toolTipText = GameObject.Find("txt_TT").GetComponent<Text>();
        toolTipText.text = string.Empty;
    }

    public void playSoundClick(int Index)
    {
        // When no AudioSource was assigned, one is looked up on this object on first use and kept.
        if (buttonAudio == null)
        {
            buttonAudio = this.gameObject.GetComponent<AudioSource>();
        }

        // Index must lie within soundClicks.
        buttonAudio.PlayOneShot(soundClicks[Index]);
    }

}
