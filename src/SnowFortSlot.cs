using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Networked fort position. The server owns active, faction, closed and currentLane; occupant is
/// set only through client RPCs, so every client keeps its own copy.
/// </summary>
public class SnowFortSlot : NetworkBehaviour
{
    // Our Client Reference Assets
    public SpriteRenderer renderer;

    // Our Shared Data
    [SyncVar]
    public bool active = true;

    [SyncVar]
    public int faction;

    [SyncVar]
    public bool closed = true;

    public Soldier occupant = null;

    public Soldier previousOccupant = null;

    public GameObject closedIconGO;

    public GameObject hurlerIconGO;

    public GameObject builderIconGO;

    public GameObject defenderIconGO;

    [SyncVar]
    public float currentLane;

    // Use this for initialization
    void Start()
    {
        // Hide fort slot icons
        renderer = transform.GetComponent<SpriteRenderer>();

        // The slot sprite stays hidden, and the separate SnowFortSlotButton draws the icons.
        renderer.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        // A deactivated slot drops its occupant reference on every machine each frame, so an
        // inactive slot never reports a soldier.
        if (!active && occupant != null)
        {
            occupant = null;
        }
    }

    public void show()
    {
    }

    public void hide()
    {
    }

    [ClientRpc]
    public void Rpc_SetOccupant(NetworkInstanceId incomingOccupantID)
    {
        GameObject newSoldierGO = ClientScene.FindLocalObject(incomingOccupantID);

        // This assumes the soldier's object has already spawned on this client. Otherwise
        // FindLocalObject gives nothing to read the Soldier from.
        occupant = newSoldierGO.GetComponent<Soldier>();
    }

    public void OnMouseOver()
    {
        if (Input.GetMouseButton(0))
        {
            Debug.Log("SnowfortSlot Mousedown!!!!!!!!!!!!!!");
        }
    }

    public void cycle()
    {
        // Only the server may change the slot
        if (isServer)
        {
            // if the target slot is open for business and doesn't have an active occupant inside, then let it toggle between open/closed
            if (active && occupant == null)
            {
                // A slot can only toggle between open and closed while it is active and empty. An
                // occupied slot ejects its occupant instead.
                closed = !closed;
            }
            else if (occupant != null)
            {
                // The soldier is kept as previousOccupant before the RPC clears occupant.
                previousOccupant = occupant;

                // 0.21f is the value of the breadth of the slots
                if (faction == 0)
                {
                    // Faction 0 pushes the soldier out one slot width (0.21) toward +x, and other
                    // factions push it toward -x. For example, x = 3.00 becomes 3.21 for faction
                    // 0.
                    occupant.transform.position = new Vector3(occupant.transform.position.x + 0.21f, occupant.transform.position.y, occupant.transform.position.z);
                }
                else
                {
                    occupant.transform.position = new Vector3(occupant.transform.position.x - 0.21f, occupant.transform.position.y, occupant.transform.position.z);
                }

                // Set up removal of occupant on all clients
                Rpc_ClearOccupant();
            }
        }
    }

    [ClientRpc]
    public void Rpc_ClearOccupant()
    {
        // Soldier that used to occupy this slot
        occupant = null;
    }

    [ClientRpc]
    public void Rpc_Setup(NetworkInstanceId parentID, string name, Vector3 position, bool active, int faction, int parentSlotIndex)
    {
        // The parent fort must already exist on this client before the setup RPC arrives.
        SnowFort localParent = ClientScene.FindLocalObject(parentID).GetComponent<SnowFort>();

        gameObject.transform.parent = ClientScene.FindLocalObject(parentID).transform;

        // If the parent of the slot is a SnowFort prefab then parent it under the "Slots" GameObject instead so it stays organized
        if (gameObject.transform.parent.GetComponent<SnowFort>() != null)
        {
            // Slots under a SnowFort move beneath its "Slots" child. If that child is missing, the
            // slot stays directly under the fort.
            Transform[] children = localParent.getChildren(gameObject.transform.parent.transform);

            foreach (Transform child in children)
            {
                if (child.name == "Slots")
                {
                    gameObject.transform.parent = child;
                    break;
                }
            }

            // parentSlotIndex must be inside the fort's slots array.
            localParent.slots[parentSlotIndex] = this;
        }

        gameObject.name = name;
        gameObject.transform.localPosition = position;
        // The z scale stays at 1, so only the 2D footprint grows by 1.5.
        gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1f);

        // This writes the SyncVar fields locally, so a client has the values even before the
        // server's sync reaches it.
        this.active = active;
        this.faction = faction;
    }
}
