/*
 * Button handlers for upgrading a snow fort identified by a network id. The tooltip methods look
 * the fort up on this client and write to, or clear, the text object named txt_TT, showing a cost
 * of the fort level times 100 credits. makeUpgrade closes the fort's interface and sends the
 * upgrade through the local player's Spawner.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UpgradeButton : MonoBehaviour {

	public NetworkInstanceId currentFortNetID;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void showToolTip()
    {
        // Tooltips appear only when the showToolTips preference equals 1; a missing key reads as
        // 0, so by default nothing is shown.
        if (PlayerPrefs.GetInt("showToolTips") == 1)
        {
            GameObject fortObject = ClientScene.FindLocalObject(currentFortNetID);

            if (fortObject.GetComponent<SnowFort>() != null)
            {


                Text toolTipText = GameObject.Find("txt_TT").GetComponent<Text>();
                // For example, a level 3 fort shows a cost of 300 credits.
                toolTipText.text = "(" + (fortObject.GetComponent<SnowFort>().level * 100) + " credits) Upgrade this snowfort increasing the fort's defensive capabilities, the number of credits it earns and the total number of soldiers you can deploy";
            }
        }
    }

    public void hideToolTip()
    {
        GameObject fortObject = ClientScene.FindLocalObject(currentFortNetID);

        if (fortObject.GetComponent<SnowFort>() != null)
        {
            Text toolTipText = GameObject.Find("txt_TT").GetComponent<Text>();
            toolTipText.text = string.Empty;
        }
    }

    public void makeUpgrade()
    {
        GameObject fortObject = ClientScene.FindLocalObject(currentFortNetID);

        if(fortObject.GetComponent<SnowFort>() != null)
        {
            fortObject.GetComponent<SnowFort>().hideInterface();
        }

		// Only Spawners whose isLocalPlayer is true send the upgrade command.
		Spawner[] mySpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		
		foreach (Spawner spawner in mySpawners)
		{
		    if(spawner.isLocalPlayer)
			{
		      spawner.Cmd_UpgradeSnowFort(currentFortNetID);
			}
		}
    }
}
