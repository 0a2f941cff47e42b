/*
 * Starts the animator with its map index and lets callers move the child sprite between the
 * Midbackground and Default sorting layers, so it is drawn behind or in front of other sprites.
 */
using UnityEngine;

public class DirectionIndicator : MonoBehaviour {
	public int map;
	public int faction;
	// Use this for initialization
	void Start () {
		GetComponent<Animator>().enabled = true;
		gameObject.GetComponent<Animator>().SetInteger("Map",map);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void FixedUpdate(){
	
	}
	public void moveToBack(){
		GetComponentInChildren<SpriteRenderer>().sortingLayerName = "Midbackground";
	}
	public void moveToFront(){
		GetComponentInChildren<SpriteRenderer>().sortingLayerName = "Default";

	}
}
