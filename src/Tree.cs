/*
 * Adds one random offset, chosen once at start, to the sorting order of every sprite renderer
 * below this object, so all the tree's sprites shift together and keep their relative order.
 * getChildren collects all descendants depth first.
 */
using UnityEngine;
using System.Collections;

public class Tree : MonoBehaviour {

    private Sprite[] Layers;
    public int LayerLength = 5;
    public int TreeLayerIndex = 1;

	// Use this for initialization
	void Start () {

        Transform[] children = getChildren(transform);
        // The integer Random.Range excludes its maximum: with TreeLayerIndex 1 the offset falls in
        // 5000..5999, with 2 in 10000..11999, and with 0 it is 0.
        int Offset = Random.Range(TreeLayerIndex * 5000, TreeLayerIndex * 6000);

        foreach (Transform child in children)
        {
            SpriteRenderer childSpriteRend = child.GetComponent<SpriteRenderer>();
            if (childSpriteRend != null)
            {
                childSpriteRend.sortingOrder += Offset;
            }
        }
    }

	// Update is called once per frame
	void Update () {
	
	}

    private Transform[] getChildren(Transform t)
    {
        System.Collections.ArrayList childList = new System.Collections.ArrayList();
        foreach (Transform child in t)
        {
            childList.Add(child);
            // Each child is followed by its own descendants, so the array lists the hierarchy
            // depth first.
            childList.AddRange(getChildren(child));
        }
        Transform[] ts = new Transform[childList.Count];
        childList.CopyTo(ts);
        return ts;
    }
}
