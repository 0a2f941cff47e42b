/*
 * Promotion marker that plays a trumpet clip on request and, when cleared, hides its sprite and
 * removes itself three seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromotionIndicator : MonoBehaviour {
	
	public AudioClip trumpetVictory;
	
	public AudioSource buttonAudio;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void clear() {
		this.GetComponentInChildren<SpriteRenderer>().enabled = false;
		Object.Destroy(this.gameObject, 3.0f);
	}	
	
	public void playSoundClick() {
		if(buttonAudio == null) {
			// Falls back to the object's own AudioSource if none was assigned.
			buttonAudio = this.gameObject.GetComponent<AudioSource>();
		}
		buttonAudio.PlayOneShot(trumpetVictory);
	}
}
