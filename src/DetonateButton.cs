/*
 * Tooltip and click handlers for a detonate button tied to one networked structure, a snow fort or
 * a snowman, identified by currentNetID. Clicking closes that structure's interface and asks the
 * server, through the local player's spawner, to blow it up.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class DetonateButton : MonoBehaviour {
	public NetworkInstanceId currentNetID;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void showToolTip(){
		// The lookup works only on clients that have spawned that object; no tooltip shows
		// without it.
		GameObject theKaboomThing = ClientScene.FindLocalObject(currentNetID);
		if(theKaboomThing != null && PlayerPrefs.GetInt("showToolTips") == 1){
			if(theKaboomThing.GetComponent<SnowFort>() != null){
				Text txt_tt = GameObject.Find("txt_TT").GetComponent<Text>();
				// The fort check runs before the snowman check. An object carrying both components
				// would end up showing the snowman text.
				txt_tt.text = "Detonate the snowfort for 300 taking out all nearby enemies. The bigger the snowfort the bigger the boom.";
			}
			if(theKaboomThing.GetComponent<Snowman>() != null){
				Text txt_tt = GameObject.Find("txt_TT").GetComponent<Text>();
				txt_tt.text = "Detonate the snowman for 300 taking out all nearby enemies.";
			}
		}
	}
	public void detonate(){
		GameObject theKaboomThing = ClientScene.FindLocalObject(currentNetID);
		if(theKaboomThing.GetComponent<SnowFort>() != null){
			theKaboomThing.GetComponent<SnowFort>().hideInterface();
		}
		if(theKaboomThing.GetComponent<Snowman>() != null){
			theKaboomThing.GetComponent<Snowman>().hideInterface();
		}
		Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		// The command is sent through each local-player spawner, since only that object may issue
		// commands to the server.
		foreach(Spawner s in spawners){
			if(s.isLocalPlayer){
				s.Cmd_DetonateStructure(currentNetID);
			}
		}
	}
}
