/*
 * Keeps one fort-slot button's icons in step with the networked SnowFortSlot it points at, and
 * turns clicks into slot cycling. Each frame Update reads the slot's active, closed and occupant
 * state and switches the closed and soldier-type icons on or off. A click goes through cycleSlot,
 * which asks the server, through the local player's Spawner, to cycle the slot; the slot's synced
 * state then drives the icons on later frames. Tooltips are written into the shared UI text object
 * named txt_TT, which is looked up by name on every call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;


public class SnowFortSlotButton : MonoBehaviour
{
    public SnowFortSlot currentSlot;

    public GameObject closedIconGO;

    public GameObject hurlerIconGO;

    public GameObject builderIconGO;

    public GameObject defenderIconGO;

    // List of sound clips for button
    public AudioClip[] soundClicks;

    // The Button Audio Source
    public AudioSource buttonAudio;

    // Use this for initialization
    void Start()
    {
        
    }

    void Update()
    {
        // A missing or inactive slot hides all four icons, so an unassigned button shows nothing.
        if (currentSlot == null || (currentSlot != null && !currentSlot.active))
        {
            closedIconGO.SetActive(false);
            hurlerIconGO.SetActive(false);
            defenderIconGO.SetActive(false);
            builderIconGO.SetActive(false);
        }
        else
        {
            // Show the open/closed icon depending on the toggle on the fort slot
            if (currentSlot.closed)
            {
                closedIconGO.SetActive(true);
            }
            else
            {
                closedIconGO.SetActive(false);
            }

            // Show the settler icon assigned to the slot
            if (currentSlot.occupant == null)
            {
                hurlerIconGO.SetActive(false);
                defenderIconGO.SetActive(false);
                builderIconGO.SetActive(false);
            }
            else
            {
                // Player side advanced detection
                if (currentSlot.occupant.faction == 1)
                {
                    // Faction 1 occupants mirror the button horizontally; taking the negative of
                    // Abs keeps the x scale negative on every frame instead of flipping it back
                    // and forth.
                    transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
                }

                // GetType().ToString() gives the full type name, so these checks match only
                // classes named exactly Hurler, Builder or Defender with no namespace. An occupant
                // of any other type leaves the soldier icons as they were. At most one of the
                // three checks can match.
                if (currentSlot.occupant.GetType().ToString() == "Hurler")
                {
                    hurlerIconGO.SetActive(true);
                    defenderIconGO.SetActive(false);
                    builderIconGO.SetActive(false);
                }

                if (currentSlot.occupant.GetType().ToString() == "Builder")
                {
                    hurlerIconGO.SetActive(false);
                    defenderIconGO.SetActive(false);
                    builderIconGO.SetActive(true);
                }

                if (currentSlot.occupant.GetType().ToString() == "Defender")
                {
                    hurlerIconGO.SetActive(false);
                    defenderIconGO.SetActive(true);
                    builderIconGO.SetActive(false);
                }
            }
        }
    }

    void OnMouseDown()
    {
        cycleSlot();
    }

    public void cycleSlot()
    {
        // Commands can only be sent from the local player's object, so every Spawner is searched
        // and only the one owned by this client forwards the slot's netId. The server then either
        // toggles closed or moves the occupant out.
        Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];

        foreach (Spawner spawner in spawners)
        {
            if (spawner.isLocalPlayer)
            {
                // Ask the server to cycle the slot for all clients
                spawner.Cmd_CycleSlot(currentSlot.netId);
            }
        }

        // Clearing and then rebuilding the tooltip makes it show the slot state as this client
        // currently sees it.
        playSoundClick(0);
        hideToolTip();
        showToolTip();
    }

    public void showToolTip()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so tooltips stay off until showToolTips
        // is stored as 1. Closed is checked first, so a closed slot reports closed even when it
        // has an occupant.
        if (PlayerPrefs.GetInt("showToolTips") == 1 && currentSlot != null && currentSlot.active)
        {
            if (currentSlot.closed)
            {
                Text textToolTip = GameObject.Find("txt_TT").GetComponent<Text>();

                textToolTip.text = "Closed defensive position. Click to open.";
            }
            else if (currentSlot.occupant == null)
            {
                Text textToolTip = GameObject.Find("txt_TT").GetComponent<Text>();

                textToolTip.text = "Open defensive position.";
            }
            else if (currentSlot.occupant != null)
            {
                if (currentSlot.occupant.GetType().ToString() == "Hurler")
                {
                    Text textToolTip = GameObject.Find("txt_TT").GetComponent<Text>();

                    textToolTip.text = "Hurler in defensive position.";
                }
                else if (currentSlot.occupant.GetType().ToString() == "Defender")
                {
                    Text textToolTip = GameObject.Find("txt_TT").GetComponent<Text>();

                    textToolTip.text = "Defender in defensive position.";
                }
                else if (currentSlot.occupant.GetType().ToString() == "Builder")
                {
                    Text textToolTip = GameObject.Find("txt_TT").GetComponent<Text>();

                    textToolTip.text = "Builder in defensive position.";
                }
            }
        }
    }

    // When the mouse exists the button, it clears text in the UI element
    public void hideToolTip()
    {
        Text textToolTip = GameObject.Find("txt_TT").GetComponent<Text>();

        textToolTip.text = string.Empty;
    }

    public void playSoundClick(int Index)
    {
        // If by some chance, this script doesn't have a button audio source set, let's try and set it now
        if (buttonAudio == null)
        {
            // Falls back to an AudioSource on the same GameObject.
            buttonAudio = gameObject.GetComponent<AudioSource>();
        }

        // Index must lie inside soundClicks; cycleSlot always plays clip 0.
        buttonAudio.PlayOneShot(soundClicks[Index]);
    }
}
