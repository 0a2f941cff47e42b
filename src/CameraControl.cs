/*
 * Drives a 2D side-scrolling orthographic camera and, at startup, sets which physics layers ignore
 * each other. Start turns off Physics2D contacts between pairs of layers and caches the Camera on
 * the same object. Each Update first advances any glide begun by movetoXPosition and looks up the
 * local player's Spawner until one is found. It then handles input: touch drag and pinch when a
 * touch moves and no placement is in progress, otherwise mouse edge-scrolling, a click raycast,
 * scroll-wheel zoom and a final clamp of camera x to the level span. Update and movetoXPosition
 * share the glide fields.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {

    public int scrollSpeed = 1;           // speed camera moves when mouse is at edge of screen
    public int scrollArea = 20;           // pixel distance from edge that camera starts moving
    public bool inputEnabled = true;

    public float perspectiveZoomSpeed = 0.5f;        // The rate of change of the field of view in perspective mode.
    public float orthoZoomSpeed = 0.2f;        // The rate of change of the orthographic size in orthographic mode.
    public int orthographicSizeMin = 9;
    public int orthographicSizeMax = 18;

    /// <summary>
    /// minX and maxX bound the level horizontally. The view may extend at most 14 units beyond
    /// them, and |minX|+|maxX| is also the width limit when zooming out.
    /// </summary>
    public int minX;
    public int maxX;
    public int currentMinX;
    public int currentMaxX;

    /// <summary>
    /// Glide state is set by movetoXPosition and replayed each Update until the camera is within
    /// 0.1 of the target, or until a click or the edge clamp cancels it.
    /// </summary>
    private bool animatingToPosition = false;
    private float animatingToPositionX = 0f;
    private float animatingToPositionStartTime;

    /// <summary>
    /// This is the local player's spawner. While its placing flag is set, touch input is ignored
    /// and only the mouse path runs.
    /// </summary>
    private Spawner currentSpawner;

	public Camera currentCamera;

	void Start () {
		// Each call turns off contacts between two layers for the whole 2D physics scene, not just
		// this object. NameToLayer returns -1 for a layer name missing from the project settings.
		// Every soldier variant (plain, _Tran, _Level2) passes through its own faction's barrier
		// layer.
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction0Barriers"), LayerMask.NameToLayer("Faction0Soldiers"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction1Barriers"), LayerMask.NameToLayer("Faction1Soldiers"), true);
			
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction0Barriers"), LayerMask.NameToLayer("Faction0Soldiers_Tran"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction1Barriers"), LayerMask.NameToLayer("Faction1Soldiers_Tran"), true);
			
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction0Barriers"), LayerMask.NameToLayer("Faction0Soldiers_Level2"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction1Barriers"), LayerMask.NameToLayer("Faction1Soldiers_Level2"), true);

		// Each BlockFactionN layer lets the other faction's soldiers through, so it stops only
		// faction N soldiers.
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BlockFaction1ButNotSnowballs"), LayerMask.NameToLayer("Faction0Soldiers"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BlockFaction0ButNotSnowballs"), LayerMask.NameToLayer("Faction1Soldiers"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BlockFaction1ButNotSnowballs"), LayerMask.NameToLayer("Faction0Soldiers_Level2"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BlockFaction0ButNotSnowballs"), LayerMask.NameToLayer("Faction1Soldiers_Level2"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BlockFaction1ButNotSnowballs"), LayerMask.NameToLayer("Faction0Soldiers_Tran"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BlockFaction0ButNotSnowballs"), LayerMask.NameToLayer("Faction1Soldiers_Tran"), true);


		// Plain snowballs of both factions pass both block layers, while for _Tran snowballs only
		// the BlockFaction1 pairs are set.
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BlockFaction0ButNotSnowballs"), LayerMask.NameToLayer("Faction0Snowballs"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BlockFaction0ButNotSnowballs"), LayerMask.NameToLayer("Faction1Snowballs"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BlockFaction1ButNotSnowballs"), LayerMask.NameToLayer("Faction0Snowballs"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BlockFaction1ButNotSnowballs"), LayerMask.NameToLayer("Faction1Snowballs"), true);		
		
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BlockFaction1ButNotSnowballs"), LayerMask.NameToLayer("Faction0Snowballs_Tran"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BlockFaction1ButNotSnowballs"), LayerMask.NameToLayer("Faction1Snowballs_Tran"), true);		
		
		// Soldiers of the same faction ignore each other across these variant pairs, so they can
		// overlap while moving.
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction0Soldiers"), LayerMask.NameToLayer("Faction0Soldiers"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction1Soldiers"), LayerMask.NameToLayer("Faction1Soldiers"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction0Soldiers"), LayerMask.NameToLayer("Faction0Soldiers_Level2"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction1Soldiers"), LayerMask.NameToLayer("Faction1Soldiers_Level2"), true);

		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction0Soldiers_Level2"), LayerMask.NameToLayer("Faction0Soldiers_Level2"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction1Soldiers_Level2"), LayerMask.NameToLayer("Faction1Soldiers_Level2"), true);

		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction0Soldiers"), LayerMask.NameToLayer("Faction0Soldiers_Tran"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction1Soldiers"), LayerMask.NameToLayer("Faction1Soldiers_Tran"), true);

		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction0Soldiers_Tran"), LayerMask.NameToLayer("Faction0Soldiers_Tran"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction1Soldiers_Tran"), LayerMask.NameToLayer("Faction1Soldiers_Tran"), true);




		// Snowballs (plain and _Level2) and plain soldiers of both factions pass through
		// Ground_Tran.
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Ground_Tran"), LayerMask.NameToLayer("Faction0Snowballs"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Ground_Tran"), LayerMask.NameToLayer("Faction1Snowballs"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Ground_Tran"), LayerMask.NameToLayer("Faction0Snowballs_Level2"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Ground_Tran"), LayerMask.NameToLayer("Faction1Snowballs_Level2"), true);

		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction0Soldiers"), LayerMask.NameToLayer("Ground_Tran"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Faction1Soldiers"), LayerMask.NameToLayer("Ground_Tran"), true);

		
		// Update reads currentCamera for size and aspect, so this GameObject needs a Camera
		// component. Unity runs Start before the first Update.
		currentCamera = gameObject.GetComponent<Camera>();	
	}
	
	void Update () {

		if(animatingToPosition == true){
			// The glide step runs before input, so a click or the edge clamp later in the same
			// frame can cancel it.
			movetoXPosition(animatingToPositionX, animatingToPositionStartTime);
		}

		if(currentSpawner == null){
			// The scene is searched every frame until a spawner with isLocalPlayer is found. If
			// several match, the last one in the array is kept.
			Spawner [] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];

			foreach(Spawner spawner in spawners){
				if(spawner.isLocalPlayer){
					currentSpawner = spawner;
				}
			}
		}

       // Pan the camera: =================================================
       if(inputEnabled)
       { 

            // Enforces orthographicSizeMin..Max on Camera.main before the visible width is derived
            // from it.
            Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, orthographicSizeMin, orthographicSizeMax);

            // World-space view size: with orthographicSize 9 and aspect 16/9, height is 18 and
            // width is 32, so width/2 is 16.
            float height =  currentCamera.orthographicSize * 2.0f;
            float width = height * currentCamera.aspect;

            if((currentSpawner == null) || ((currentSpawner != null) && (!currentSpawner.placing))){
				// WEBGL & IOS
				if(Input.touchSupported && (Input.touchCount > 0)){

					// one finger to drag screen
					if (Input.GetTouch (0).phase == TouchPhase.Moved) {
						// These bounds are a gate, not a clamp. Drag pans only while x lies in
						// [minX - 14 + width/2, maxX + 14 - width/2], which keeps each view edge
						// at most 14 units past the level.
						if(transform.position.x >= minX - 14 + width/2){
							if(transform.position.x <= maxX + 14  - width/2){
								// This local shadows the scrollSpeed field and grows with finger
								// speed. A 40-pixel delta gives 1 + 40*0.075 = 4, and the value is
								// capped at 25. Deltas of 2 pixels or less do not pan.
								float scrollSpeed = 1f;
								Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
								if(touchDeltaPosition.magnitude > 2f){
									scrollSpeed += touchDeltaPosition.magnitude * 0.075f;
									if(scrollSpeed > 25){
										scrollSpeed = 25f;
									}
									
									// The sign is negated so the world follows the finger:
									// dragging right moves the camera left.
									transform.Translate(Vector3.right * -(touchDeltaPosition.x * scrollSpeed) * Time.deltaTime);
								}
							
							}
						}

						// two fingers to zoom
						if(Input.touchCount == 2){
							// Store both touches.
							Touch touchZero = Input.GetTouch(0);
							Touch touchOne = Input.GetTouch(1);

							// Find the position in the previous frame of each touch.
							Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
							Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

							// Find the magnitude of the vector (the distance) between the touches in each frame.
							float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
							float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

							// Find the difference in the distances between each frame.
							float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

							// ... change the orthographic size based on the change in distance between the touches.
							if(currentCamera.orthographic){

								// deltaMagnitudeDiff is positive when the fingers pinch together,
								// which grows the size and zooms out. That growth is allowed only
								// while the new size times aspect stays under 90% of
								// |minX|+|maxX|. Spreading the fingers gives a negative value,
								// which always shrinks the size before the clamps below.
								if((deltaMagnitudeDiff < 0) || (((deltaMagnitudeDiff > 0) && ((currentCamera.orthographicSize + deltaMagnitudeDiff * orthoZoomSpeed) * currentCamera.aspect < (Mathf.Abs(minX) + Mathf.Abs(maxX))*0.9f)))){
									currentCamera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
								}

								// Make sure the orthographic size never gets less than 0.1.
								currentCamera.orthographicSize = Mathf.Max(currentCamera.orthographicSize, 0.1f);
								// This upper bound is the level-span width limit rather than
								// orthographicSizeMax, so pinch can exceed the scroll-wheel
								// maximum; the clamp in Update pulls it back on the next frame.
								currentCamera.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, orthographicSizeMin, (Mathf.Abs(minX) + Mathf.Abs(maxX))*0.9f);
							}
							else{
								// Otherwise change the field of view based on the change in distance between the touches.
								currentCamera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;
								// Clamp the field of view to make sure it's between 9 and 15.
								currentCamera.fieldOfView = Mathf.Clamp(currentCamera.fieldOfView, 9f, 15f);
							}
						}
						// Returning here skips the mouse path and the position clamp at the end of
						// Update on any frame where touch 0 moved.
						return;
					}
				}
			}

			// Editor Camera Control
            Vector2 aPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            float mouseX = Input.mousePosition.x;
            float mouseY = Input.mousePosition.y;          
            // move left
            if(transform.position.x >= minX &&  mouseX < scrollArea){
                // Speed rises toward the edge. With scrollSpeed 1, scrollArea 20 and mouseX 5, the
                // camera moves 1 + 15 = 16 units per second left. The minX test here is coarse;
                // the clamp further down enforces the real bound.
                transform.Translate(Vector3.right * -(scrollSpeed + (scrollArea - mouseX)) * Time.deltaTime);
            }
            // move right
            if(transform.position.x <= maxX &&  mouseX >= Screen.width - scrollArea){
                // This mirrors the left case: mouseX at Screen.width - 5 also gives 1 + 15 = 16
                // units per second.
                transform.Translate(Vector3.right * (scrollSpeed + (mouseX - (Screen.width - scrollArea))) * Time.deltaTime);
            }

           
           
            if(Input.GetMouseButtonDown(0)){
                // A click cancels any glide. It then casts a zero-length 2D ray at the clicked
                // world point to find the collider under the cursor and log its name.
                animatingToPosition = false;

                Ray r = Camera.main.ScreenPointToRay(aPosition);
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(aPosition), Vector2.zero);

                Debug.Log(hit);

                if(hit.transform != null)
                {
                    Debug.Log("Camera Control Input.GetMouseButtonDown: " + hit.transform.name);
                }

            }

            // zoom
            if(Input.GetAxis("Mouse ScrollWheel") > 0 && Camera.main.orthographicSize < orthographicSizeMax && (Camera.main.orthographicSize + 1)*currentCamera.aspect < (Mathf.Abs(minX) + Mathf.Abs(maxX))){ // forward
                // Wheel forward zooms out by one whole unit. It does so only below
                // orthographicSizeMax and while (size+1)*aspect stays under |minX|+|maxX|.
                Camera.main.orthographicSize += 1;
                
            }
            if(Input.GetAxis("Mouse ScrollWheel") < 0 && Camera.main.orthographicSize > orthographicSizeMin){ // back
                // Wheel back zooms in by one unit, down to orthographicSizeMin.
                Camera.main.orthographicSize -= 1;
            }

            if ( scrollSpeed!=0 ) {
                // This clamp keeps camera x in the same range the touch gate uses. Landing on a
                // bound also cancels a glide, because its target lies outside the range.
                if(gameObject.transform.position.x < minX - 14 + width/2){
                    gameObject.transform.position = new Vector3(minX - 14 + width/2, gameObject.transform.position.y, gameObject.transform.position.z);
                    animatingToPosition = false;
                }
                else if(gameObject.transform.position.x > maxX + 14 - width/2){
                    gameObject.transform.position = new Vector3(maxX + 14 - width/2, gameObject.transform.position.y, gameObject.transform.position.z);
                    animatingToPosition = false;
                }
            }
            
       }
	}

    /// <summary>
    /// Starts or advances a glide toward world x. t is measured from startTime, so passing the
    /// current Time.time when starting gives a glide that lands within 2 seconds. Update keeps
    /// calling this with the stored values.
    /// </summary>
    public void movetoXPosition(float x, float startTime){
        animatingToPositionX = x;
        animatingToPosition = true;
        animatingToPositionStartTime = startTime;

        // Within 0.1 units the glide ends and its state is reset.
        if(Mathf.Abs(gameObject.transform.position.x - x) < 0.1){
            animatingToPosition = false;
            animatingToPositionStartTime = 0;
            animatingToPositionX = 0;
        }
        else{
            // Lerps from the current position with t = (Time.time - startTime) / 2. Because the
            // start point moves each frame, the motion eases out. Lerp clamps t, so at 2 seconds
            // (t = 1) the camera lands on x, and the next call stops the glide.
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, new Vector3(animatingToPositionX, gameObject.transform.position.y, gameObject.transform.position.z), (Time.time - animatingToPositionStartTime) / 2.0f);
        }
    }
}
