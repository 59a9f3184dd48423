/*
 * Drives the player ball. A mouse drag is turned into a capped slingshot launch that PhysicsStats
 * previews and then applies. Ground contact reported through HitGround makes the ball auto-bounce
 * and records the last fresh platform. Obstacle triggers and falling too low start a death
 * coroutine. LateUpdate eases the camera toward a point ahead of the ball. The drag is gated by
 * the flags isDragging, firstTouch and hasJumped. currentSelectedPlayerObject (-1 for the base
 * mesh) decides whether the MeshRenderer and moveTrail or an alternate CustomisationObject are
 * shown and hidden.
 */
using MoreMountains.NiceVibrations;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour {
    public float jumpMultiplier;
    [SerializeField]
    private Vector3 jumpDirection;
    /// <summary>
    /// -1 selects the built-in MeshRenderer and moveTrail; any other value is an index into
    /// alternatePlayerObjects.
    /// </summary>
    private int currentSelectedPlayerObject = -1;

    public bool isJumping;
    public bool isFalling;
    public bool isGrounded;

    public bool firstTouch;
    public bool isDead;
    public bool hasWon;
    public bool hasJumped;
    public bool isDragging;
    public ParticleSystem landExplosion;
    public ParticleSystem jumpExplosion;
    public ParticleSystem playerExplosion;
    

    public Vector3 fallLimit;

    public CustomisationObject[] alternatePlayerObjects;

    public Vector3 offset;
    /// <summary>
    /// Only used as the drag anchor. It is rebuilt every frame from firstTouchCamRelative, so
    /// camera movement during a drag does not change the drag length.
    /// </summary>
    private Vector3 firstTouchPos;
    private Vector3 firstTouchCamRelative;

    /// <summary>
    /// Position of the last platform landed on while its isHit was still false; ResetPlayer
    /// respawns above it on a continue.
    /// </summary>
    private Vector3 lastPlatformPos;
    public int lastPlatformId;

    public LineRenderer dragLine;
    public TrailRenderer moveTrail;

    private Rigidbody thisRigidbody;
    private Camera mainCam;
    /// <summary>
    /// Depth at which mouse positions are projected into the world. It is measured once in Awake,
    /// and camera z is then pinned to offset.z by CameraFollow and ResetCamera.
    /// </summary>
    private float camToPlayerDist;
    private Vector3 lineDirection;

    private PhysicsStats physicsStats;
    public bool trajectoryEnabled;
    public int trajectoryTime;

    public GameObject simSphere;

    private enum DeathType {
        obstacle, falling
    }

    /// <summary>
    /// Caches components and clears the state flags. camToPlayerDist reads Camera.main directly
    /// because mainCam is assigned after it.
    /// </summary>
    private void Awake () {
        physicsStats = GetComponent<PhysicsStats>();
        isGrounded = false;
        isFalling = false;
        isJumping = false;
        isDead = false;
        hasJumped = false;

        thisRigidbody = GetComponent<Rigidbody>();
        camToPlayerDist = Vector3.Distance(Camera.main.transform.position, transform.position);
        mainCam = Camera.main;
    }

    /// <summary>
    /// Applies the equipped customization; on the first call the current index is still -1, so no
    /// previous alternate object is hidden.
    /// </summary>
    public void Init() {
        currentSelectedPlayerObject = CustomizationManager.instance.GetEquippedCustomization();
        ChangePlayerObject(currentSelectedPlayerObject);
    }

    /// <summary>
    /// Hides the previously shown alternate object, if any, then shows either the chosen alternate
    /// (base mesh and trail off) or the base mesh and trail (id -1). Example: switching from 2 to
    /// -1 hides object 2 and turns the mesh and moveTrail on.
    /// </summary>
    public void ChangePlayerObject(int id) {
        Debug.Log("Changing player object!!!");
        if (id != -1) {
            if (currentSelectedPlayerObject != -1) {
                alternatePlayerObjects[currentSelectedPlayerObject].ToggleObject(false);
            }
            GetComponent<MeshRenderer>().enabled = false;
            alternatePlayerObjects[id].ToggleObject(true);
            moveTrail.gameObject.SetActive(false);
        } else {
            GetComponent<MeshRenderer>().enabled = true;
            if (currentSelectedPlayerObject != -1) {
                alternatePlayerObjects[currentSelectedPlayerObject].ToggleObject(false);
            }
            moveTrail.gameObject.SetActive(true);
        }

        currentSelectedPlayerObject = id;
    }

    /// <summary>
    /// Hides whichever visual is active; EnablePlayerMesh below is its counterpart, used when the
    /// player is reset.
    /// </summary>
    private void DisablePlayerMesh() {
        if (currentSelectedPlayerObject != -1) {
            alternatePlayerObjects[currentSelectedPlayerObject].ToggleObject(false);
        } else {
            GetComponent<MeshRenderer>().enabled = false;
        }
    }

    private void EnablePlayerMesh() {
        if (currentSelectedPlayerObject != -1) {
            alternatePlayerObjects[currentSelectedPlayerObject].ToggleObject(true);
        } else {
            GetComponent<MeshRenderer>().enabled = true;
        }
    }

    // Update is called once per frame
    void Update() {
        // All per-frame logic stops once dead until ResetPlayer clears isDead.
        if (!isDead) {
            VelocityCheck();
            if (Game.gameInstance.GetPlayerActive()) {
                LineDrag();
            }

            // Fall death triggers six units below the game's fall limit; isDead is set first so
            // the coroutine starts only once.
            if (transform.position.y < Game.gameInstance.fallLimit - 6) {
                isDead = true;
                StartCoroutine(Death(DeathType.falling));
            }
        }
    }

    /// <summary>
    /// Runs after Update so the camera follows the position reached this frame.
    /// </summary>
    private void LateUpdate() {
        if (!isDead) {
            CameraFollow();
        }
    }

    /// <summary>
    /// Slingshot input: the launch goes opposite to the drag, with power equal to the drag length
    /// capped at 10, times jumpMultiplier. Example: a 14-unit drag left with jumpMultiplier 2 gives
    /// power 10 and a launch vector 20 units to the right.
    /// </summary>
    private void LineDrag() {
        Vector3 pos = mainCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, camToPlayerDist));

        // Only one launch per ground contact: release sets hasJumped, and HitGround clears it.
        if (!hasJumped) {
            if (isDragging && Game.gameInstance.isReady) {
                physicsStats.calculatingTrajectory = true;
                dragLine.enabled = true;
                // The first dragged frame records the anchor point and its offset from the camera.
                if (!firstTouch) {
                    firstTouchPos = pos;
                    firstTouchCamRelative = firstTouchPos - mainCam.transform.position;
                    firstTouch = true;
                }
                firstTouchPos = mainCam.transform.position + firstTouchCamRelative;

                dragLine.SetPosition(0, transform.position);
                lineDirection = pos - firstTouchPos;
                dragLine.SetPosition(1, transform.position + lineDirection);
                // The sim sphere sits on the launch side, mirroring the drawn drag line.
                simSphere.transform.position = transform.position - lineDirection;                
                
                float jumpPower = lineDirection.magnitude;
                if (lineDirection.magnitude > 10f) {
                    jumpPower = 10f;
                }
                // The preview uses the same vector the release will apply, so the shown trajectory
                // matches the jump.
                physicsStats.SimulateJump((firstTouchPos - pos).normalized * jumpPower * jumpMultiplier);                

                // CancelLineDrag leaves firstTouchPos intact, so the launch vector below still
                // uses this frame's anchor.
                if (Input.GetKeyUp(KeyCode.Mouse0)) {
                    CancelLineDrag();
                    jumpDirection = (firstTouchPos - pos).normalized * (jumpPower * jumpMultiplier);
                    hasJumped = true;
                    Jump(jumpDirection);

                    lineDirection = Vector3.zero;

                    jumpExplosion.transform.position = transform.position - new Vector3(0, transform.localScale.y * 0.5f, 0);
                    // The particle count uses the uncapped drag length, e.g. a 14-unit drag emits
                    // 28.
                    jumpExplosion.Emit((int)(firstTouchPos - pos).magnitude*2);

                    AudioManager.audioManagerInstance.PlaySound(2);
                }
            }

            // Checked after the drag block, so the press frame only arms dragging and drawing
            // starts on the next frame.
            if (Input.GetKeyDown(KeyCode.Mouse0)) {
                isDragging = true;
                physicsStats.ShowTrajLine();
            }
        }
    }

    

    /// <summary>
    /// Ends the drag without launching: it clears the drag flags, stops trajectory calculation,
    /// hides the line and moves the sim sphere 1000 units up.
    /// </summary>
    public void CancelLineDrag() {
        isDragging = false;
        firstTouch = false;
        physicsStats.calculatingTrajectory = false;
        dragLine.enabled = false;
        simSphere.transform.position = Vector3.up * 1000f;
    }

    

    /// <summary>
    /// Targets the player's x/y offset from the camera, plus offset, a quarter of moveDirection and
    /// half the way to the predicted trajectory end. The camera covers 3·deltaTime of that per
    /// frame. Example at 60 fps: toMove of (6,0) moves it 0.3 units.
    /// </summary>
    private void CameraFollow() {
        Vector3 objectCamPos = transform.position - mainCam.transform.position;
        Vector3 objectToPredict = (physicsStats.trajectoryEndPoint - transform.position)*0.5f;
        Vector3 moveDirectionClamped = physicsStats.moveDirection / 4;
        objectToPredict.z = 0;
        objectCamPos.z = 0;
        moveDirectionClamped.z = 0;
        Vector3 toMove = objectCamPos + offset + moveDirectionClamped + objectToPredict;
        Vector3 camMoveTo = mainCam.transform.position + toMove * Time.deltaTime * 3f;
        camMoveTo.z = offset.z;
        mainCam.transform.position = camMoveTo;
    }

    /// <summary>
    /// Snaps the camera instantly to the respawn point instead of easing, and cancels any drag in
    /// progress.
    /// </summary>
    private void ResetCamera(Vector3 resetPos) {
        CancelLineDrag();
        Vector3 camPos = resetPos + offset;
        camPos.z = offset.z;
        Camera.main.transform.position = camPos;
    }

    /// <summary>
    /// Sets the jump/fall flags from the sign of vertical velocity. CheckWinCondition runs only on
    /// the frame velocity turns from up to down, i.e. once per apex.
    /// </summary>
    private void VelocityCheck() {
        if (physicsStats.GetVelocity().y > 0) {
            isJumping = true;
            isFalling = false;
        } else if (physicsStats.GetVelocity().y < 0) {
            if (isJumping) {
                Game.gameInstance.CheckWinCondition();
            }
            isJumping = false;
            isFalling = true;
        } else {
            isJumping = false;
            isFalling = false;
        }
    }

    /// <summary>
    /// Landing effects run only on the transition into contact; isGrounded stays true until a call
    /// with touchingGround false. The hit collider must carry a Platform component.
    /// </summary>
    public void HitGround(bool touchingGround, RaycastHit hit) {
        if (touchingGround) {
            hasJumped = false;
            isFalling = false;
            if (!isGrounded) {
                isGrounded = true;
                // The id and position are stored before PlatformHit, and only if the platform was
                // not already hit.
                if (!hit.collider.gameObject.GetComponent<Platform>().isHit) {
                    lastPlatformId = hit.collider.gameObject.GetComponent<Platform>().GetId();
                    lastPlatformPos = hit.collider.gameObject.GetComponent<Platform>().transform.position;
                }
                hit.collider.gameObject.GetComponent<Platform>().PlatformHit(transform.position, physicsStats.GetVelocity());
                GetComponent<Animator>().SetTrigger("hitGround");                
                landExplosion.transform.position = transform.position - new Vector3(0, transform.localScale.y * 0.5f, 0);
                landExplosion.Emit(30);
                // Every landing bounces straight up with a fixed force.
                Jump(new Vector3(0,12,0));
            }
        } else {
            isGrounded = false;
        }
    }

    /// <summary>
    /// Zeroes z to keep motion in the play plane and clears existing force first, so earlier
    /// momentum does not add to the new jump.
    /// </summary>
    private void Jump(Vector3 _jumpDirection) {
        _jumpDirection.z = 0;
        physicsStats.SetForce(Vector3.zero);
        physicsStats.AddForce(_jumpDirection);
        StartCoroutine(DelayedHaptic(HapticTypes.MediumImpact));
    }

    private void OnTriggerEnter(Collider collider) {
        if (collider.tag == "Collectible") {
            collider.gameObject.GetComponent<Collectible>().PickedUp();
        }
        // isDead is set immediately so Update stops the drag and the fall check before the
        // coroutine runs.
        if (collider.tag == "Obstacle") {
            isDead = true;
            StartCoroutine(Death(DeathType.obstacle));
        }
    }

    /// <summary>
    /// Obstacle death explodes the ball, hides it, disables its collider and freezes it, then tells
    /// Game one second later. Falling death tells Game at once and freezes 0.5 s later.
    /// </summary>
    private IEnumerator Death(DeathType deathType) {
        Debug.Log("Deaht courouti e called");
        CancelLineDrag();
        physicsStats.HideTrajLine();
        if (deathType == DeathType.obstacle) {
            StartCoroutine(DelayedHaptic(HapticTypes.Failure));
            // The spawned particle object is destroyed after two seconds.
            ParticleSystem newParticle = Instantiate(playerExplosion, this.transform.position, playerExplosion.transform.rotation);
            newParticle.Emit(20);
            Destroy(newParticle.gameObject, 2.0f);
            DisablePlayerMesh();
            gameObject.GetComponent<Collider>().enabled = false;
            Debug.Log("Not active anymore");
            FreezePhysics();
            yield return new WaitForSeconds(1f);
            Game.gameInstance.PlayerDied();
        } else {
            StartCoroutine(DelayedHaptic(HapticTypes.Failure));
            Game.gameInstance.PlayerDied();
            yield return new WaitForSeconds(0.5f);
            FreezePhysics();
        }
        Debug.Log("Calling game function death");        
    }

    public void FreezePhysics() {
        physicsStats.gravityEnabled = false;        
        physicsStats.Freeze();
        physicsStats.HideTrajLine();
        DisableLineTrail();
    }

    /// <summary>
    /// Only restores gravity; it does not undo the Freeze call or reshow the trail.
    /// </summary>
    public void UnFreezePhysics() {
        physicsStats.gravityEnabled = true;
    }

    /// <summary>
    /// Deactivating the GameObject also stops its running coroutines, so a pending Death step
    /// cannot fire after the reset. A new game uses a fixed start; a continue spawns 4.98 above
    /// lastPlatformPos.
    /// </summary>
    public void ResetPlayer(bool isContinue) {
        Debug.Log("Player Reset Called");
        FreezePhysics();
        moveTrail.Clear();
        gameObject.SetActive(false);
        Vector3 playerStartPos;
        if (isContinue == false) {
            playerStartPos = new Vector3(-46.43f, 4.98f, 2.7965f);
        } else {
            playerStartPos = lastPlatformPos + new Vector3(0, 4.98f, 0);
        }        
        transform.position = playerStartPos;
        ResetCamera(playerStartPos);
        UnFreezePhysics();
        EnablePlayerMesh();
        gameObject.GetComponent<Collider>().enabled = true;
        gameObject.SetActive(true);
        EnableLineTrail();
        isDead = false;
    }

    /// <summary>
    /// Waits 0.1 s before the haptic pulse.
    /// </summary>
    private IEnumerator DelayedHaptic(HapticTypes hapticType) {
        yield return new WaitForSeconds(0.1f);
        MMVibrationManager.Haptic(hapticType, false);
    }

    public Vector3 GetLastPlatformPos() {
        return lastPlatformPos;
    }

    /// <summary>
    /// Clearing the trail drops old points so no streak is drawn across a teleport.
    /// </summary>
    private void EnableLineTrail() {
        //Used when primary material is chosen. 
        if (currentSelectedPlayerObject == -1) {
            moveTrail.gameObject.SetActive(true);
            moveTrail.Clear();
        } else {
            alternatePlayerObjects[currentSelectedPlayerObject].ToggleTrail(true);
        }
    }

    private void DisableLineTrail() {
        //Used when primary material is chosen. 
        if (currentSelectedPlayerObject == -1) {
            moveTrail.gameObject.SetActive(false);
            moveTrail.Clear();
        } else {
            alternatePlayerObjects[currentSelectedPlayerObject].ToggleTrail(false);
        }
    }
}
