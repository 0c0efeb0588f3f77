/*
 * Keeps an orthographic camera framing every tracked player and inside limits around four walls.
 * Each LateUpdate it refreshes one smoothed torso point per player slot, builds a padded box
 * around those points, centres the camera on the box and eases the zoom toward a size that fits
 * it. It then clamps the position so the view stays within the wall bounds. Player slots are
 * parallel arrays indexed by player number. removePlayer redirects a dead player's slot to the
 * nearest survivor, so its point glides there instead of jumping. Awake must fill _players before
 * setupPlayerPoints runs.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {
    /// <summary>
    /// How far past each wall the camera's visible edge may reach. setWallLimit multiplies it and
    /// rebuilds the four bounds.
    /// </summary>
    public float beyondWallLimit = 10;
    /// <summary>
    /// Base margin around each player point, scaled up by that player's size in
    /// calculateTargetBoundingBox.
    /// </summary>
    private float boundingBoxPadding = 5f;
    private float minOrthographicSize = 10f;
    private float zoomSpeed = 20f;
    /// <summary>
    /// Base glide speed, in units per second, of a slot's point toward a newly assigned player.
    /// </summary>
    private float chaseSpeed = 6f;

    private GameControl _gameControl;
    private GameObject[] _players;
    private GameObject[] _walls;//0=top, 1=bottom, 2=left, 3=right

    /// <summary>
    /// Size numbers read once in Awake and indexed by player number; they are not refreshed later.
    /// </summary>
    private int[] playerSizes;
    /// <summary>
    /// Tracked point per slot, either the torso position or a point gliding toward it.
    /// </summary>
    private Vector2[] playerPoints;
    private bool[] isDead;
    /// <summary>
    /// True while a slot's point is still gliding toward the player it was redirected to by
    /// removePlayer.
    /// </summary>
    private bool[] movingToNewParent;
    /// <summary>
    /// Grows while a slot glides, so the glide speeds up the longer it takes.
    /// </summary>
    private float[] chaseTime;

   private float camHeight;
   private float camWidth;
   private float topWallBounds;
   private float bottomWallBounds;
   private float leftWallBounds;
   private float rightWallBounds;
   private Camera mainCam;

   private void Awake() {
        mainCam = GetComponent<Camera>();
        _gameControl = GameObject.Find("GameController").GetComponent<GameControl>();

        // Slot order comes from getPlayerAtPos, so slot i must match player number i for
        // removePlayer's lookups.
        int totalPlayers = _gameControl.getPlayers().Length;
        _players = new GameObject[totalPlayers];
        playerSizes = new int[totalPlayers];
        for (int playerNum = 0; playerNum < totalPlayers; playerNum++) {
            _players[playerNum] = _gameControl.getPlayerAtPos(playerNum);
            playerSizes[playerNum] = _players[playerNum].GetComponent<PlayerControl>().getSizeNum();
        }

        _walls = GameObject.Find("WallController").GetComponent<WallControl>().walls;
        // Bounds are computed from the wall positions at this moment. Example: a top wall at y =
        // 20 with the limit at 10 gives topWallBounds = 30.
        topWallBounds = _walls[0].transform.position.y + beyondWallLimit;
        bottomWallBounds = _walls[1].transform.position.y - beyondWallLimit;
        leftWallBounds = _walls[2].transform.position.x - beyondWallLimit;
        rightWallBounds = _walls[3].transform.position.x + beyondWallLimit;

        // Needs _players filled, because it reads each player's torso position.
        setupPlayerPoints();
    }
    
    private void LateUpdate() {
        if (!GameControl.paused) {
            
            // When every player is dead, the position and size are left as they are, but the wall
            // clamp below still runs.
            if (alivePlayerCount() > 0) {
                updatePlayerPoints();

                Rect boundingBox = calculateTargetBoundingBox();
                transform.position = calculateCameraPosition(boundingBox);
                mainCam.orthographicSize = calculateOrthographicSize(boundingBox);
            }
         
        
            // Half-height and half-width of the view. Example: size 10 at aspect 1.6 gives
            // camWidth 16, so with leftWallBounds at -40 the centre may go no further left than
            // -24.
            camHeight = mainCam.orthographicSize;
            camWidth = mainCam.orthographicSize * mainCam.aspect;
            
            float leftCamBounds = leftWallBounds + camWidth;
            float rightCamBounds = rightWallBounds - camWidth;
            float bottomCamBounds = bottomWallBounds + camHeight;
            float topCamBounds = topWallBounds - camHeight;
         
            float newCamX = Mathf.Clamp(transform.position.x, leftCamBounds, rightCamBounds);
            float newCamY = Mathf.Clamp(transform.position.y, bottomCamBounds, topCamBounds);
         
            transform.position = new Vector3(newCamX, newCamY, transform.position.z);
         
            // The left limit passing the right limit means the view is wider than the space
            // allowed between the walls.
            if (leftCamBounds > rightCamBounds) {
                print("Error: Camera could not be fit into bounds");
            }
        }
    }

   /// <summary>
   /// Resets every slot to its player's current torso with no glide pending. It uses whatever
   /// objects _players holds now, including slots that removePlayer has redirected.
   /// </summary>
   public void setupPlayerPoints() {
        playerPoints = new Vector2[_players.Length];
        isDead = new bool[_players.Length];
        movingToNewParent = new bool[_players.Length];
        chaseTime = new float[_players.Length];

        for (int i = 0; i < _players.Length; i++) {
            playerPoints[i] = _players[i].transform.Find("torso").position;
            isDead[i] = false;
            movingToNewParent[i] = false;
            chaseTime[i] = 0f;
        }
   } 

   private void updatePlayerPoints() {
       Vector2 newPlayerPosition;
        for (int i = 0; i < _players.Length; i++) {
            // Every player object needs a child named "torso". The lookup runs each frame.
            newPlayerPosition = _players[i].transform.Find("torso").position;
            if (movingToNewParent[i]) {
                float chaseMult = 1f;
                // chaseTime grows by 300 per second, so after 1 s chaseMult is 1 + 300/100 = 4 and
                // the step is 6 × 4 = 24 units per second.
                chaseMult += chaseTime[i]/100f;

                playerPoints[i] = Vector2.MoveTowards(playerPoints[i], newPlayerPosition, chaseSpeed*chaseMult*Time.deltaTime);
                // MoveTowards lands exactly on the target once the step covers the remaining
                // distance, so an exact zero ends the glide.
                if (Vector2.Distance(playerPoints[i], newPlayerPosition) == 0) 
                    movingToNewParent[i] = false;
                else
                    chaseTime[i] += 300f*Time.deltaTime;
            } else {
                // Slots that are not gliding follow the torso directly.
                playerPoints[i] = newPlayerPosition;
            }
        }
   }

   /// <summary>
   /// Returns the smallest rectangle holding every slot's point widened by its padding. Each slot
   /// still points at some object after a death, so dead players' slots are framed at their new
   /// target.
   /// </summary>
   private Rect calculateTargetBoundingBox() {
        float minX = Mathf.Infinity;
        float maxX = Mathf.NegativeInfinity;
        float minY = Mathf.Infinity;
        float maxY = Mathf.NegativeInfinity;

        for (int i = 0; i < _players.Length; i++) {
            if (_players[i] != null) {
                Vector2 boxPoint = playerPoints[i];
                // Padding grows by a quarter per size step. Size 1 gives 5 × 1 = 5, and size 3
                // gives 5 × (1 + 2/4) = 7.5.
                float padding = boundingBoxPadding * (1f + (playerSizes[i]-1)/4f);
                
                minX = Mathf.Min(minX, boxPoint.x - padding);
                minY = Mathf.Min(minY, boxPoint.y - padding);

                maxX = Mathf.Max (maxX, boxPoint.x + padding);
                maxY = Mathf.Max (maxY, boxPoint.y + padding);
            }
        }

        // The y argument is maxY, so the rect's y is the top edge and its height is negative.
        // calculateOrthographicSize relies on y being the top and takes the absolute height.
        return Rect.MinMaxRect (minX, maxY, maxX, minY);
    }

    private Vector3 calculateCameraPosition(Rect boundingBox) {
        Vector2 cameraCenter = boundingBox.center;
        
        return new Vector3 (cameraCenter.x, cameraCenter.y, mainCam.transform.position.z);
    }

    /// <summary>
    /// Finds the size that would fit the box, then moves part of the way there each frame, never
    /// going below minOrthographicSize.
    /// </summary>
    private float calculateOrthographicSize(Rect boundingBox) {
        float orthographicSize = mainCam.orthographicSize;
        
        // This corner is (maxX, maxY), because boundingBox.y holds the top edge.
        Vector3 topRight = new Vector3 (boundingBox.x + boundingBox.width, boundingBox.y, 0f);
        
        Vector3 topRightRelativeToCamera = mainCam.WorldToViewportPoint (topRight);
        
        // A larger viewport x than y means the box fills the view more in width than in height, so
        // width decides the size. Example: width 40 at aspect 2 gives 40/2/2 = 10.
        if (topRightRelativeToCamera.x >= topRightRelativeToCamera.y)
            orthographicSize = Mathf.Abs (boundingBox.width) / mainCam.aspect/2; //Width of the bounding box is greater
        else
            orthographicSize = Mathf.Abs (boundingBox.height)/2; //Height of the bouding box is greater

        // At 60 fps the lerp factor is about 20/60 ≈ 0.33. From size 10 toward 16, the result is
        // 12 on that frame.
        return Mathf.Clamp (Mathf.Lerp (mainCam.orthographicSize, orthographicSize, Time.deltaTime*zoomSpeed), 
                            minOrthographicSize, Mathf.Infinity);
    }

    private int alivePlayerCount() {
        int totalAlivePlayers = 0;
        // Counts slots whose player has not been marked dead by removePlayer.
        for (int i = 0; i < isDead.Length; i++) {
            if (!isDead[i])
                totalAlivePlayers ++;
        }
        return totalAlivePlayers;
    }

    /// <summary>
    /// Returns the index of the closest living player other than this one, skipping any whose
    /// parent object is killedByPlayer. Distances are measured between torsos. If nothing
    /// qualifies, the player's own index comes back.
    /// </summary>
    private int findNearestAlivePlayer(GameObject player, GameObject killedByPlayer) {
        int playerNum = player.GetComponent<PlayerControl>().getPlayerNum();
        int targetPlayer = playerNum;
        float shortestDistance = Mathf.Infinity;

        for (int i = 0; i < _players.Length; i++) {
            // The parent check excludes the player attached to the killer's object, so the camera
            // is not redirected to it.
            if (!isDead[i] && i != playerNum && !_players[i].transform.parent.gameObject.Equals(killedByPlayer)) {
                float targetDistance = Vector2.Distance(_players[i].transform.Find("torso").position, 
                                                        _players[playerNum].transform.Find("torso").position);
                if (targetDistance < shortestDistance) {
                    shortestDistance = targetDistance;
                    targetPlayer = i;
                }
            }
        }

        return targetPlayer;
    }

    /// <summary>
    /// Marks the player dead and points every slot holding the dead player's object at the nearest
    /// survivor. The search runs before isDead is set.
    /// </summary>
    public void removePlayer(GameObject player, GameObject killedByPlayer) {
        int playerNum = player.GetComponent<PlayerControl>().getPlayerNum();
        GameObject killedPlayer = _players[playerNum];
        GameObject targetPlayer = _players[findNearestAlivePlayer(player, killedByPlayer)];
        isDead[playerNum] = true;

        for (int i = 0; i < _players.Length; i++) {
            // This also moves slots redirected to the dead player earlier. Example: if slot 2
            // already follows player 0 and player 0 dies, slots 0 and 2 both move to the new
            // target and glide.
            if (_players[i].Equals(killedPlayer)) {
                _players[i] = targetPlayer;
                movingToNewParent[i] = true;
            }
        }
    }
    
    /// <summary>
    /// The multiplier compounds. A limit of 10 scaled by 2 twice becomes 40. The bounds are rebuilt
    /// from where the walls are now.
    /// </summary>
    public void setWallLimit(float newLimitMult) {
        beyondWallLimit *= newLimitMult;
        topWallBounds = _walls[0].transform.position.y + beyondWallLimit;
        bottomWallBounds = _walls[1].transform.position.y - beyondWallLimit;
        leftWallBounds = _walls[2].transform.position.x - beyondWallLimit;
        rightWallBounds = _walls[3].transform.position.x + beyondWallLimit;
    }
}
