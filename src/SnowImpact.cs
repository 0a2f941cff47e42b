using UnityEngine;

public class SnowImpact : MonoBehaviour
{

    // Use this for initialization
    void Start() {
        // The impact effect destroys itself 5 seconds after it spawns.
        Destroy(gameObject, 5);
    }

    // Update is called once per frame
    void Update() {

    }
}
