/*
 * Slides a door object between its start position and start plus movementOffset with a timed lerp.
 * OpenDoor and CloseDoor set the direction, reset the clock and raise animatingNow. Each frame
 * AnimateDoor moves the door until the elapsed fraction passes 1 and re-arms readyToAnimate, then
 * CheckAutoClose closes an open door once its timer runs out. Locked doors check the player's
 * KeyInventory on trigger entry.
 */
using UnityEngine;

public class FuncDoor : MonoBehaviour{

    public GameObject doorObject;           //door to animate
    public bool readyToAnimate = true;      //door not doing something else
    public bool animatingNow;               //door is in animation in this frame
    public bool isLocked;
    public string requiredKeyName;

    public float journeyTime = 2.0f;        //time from start position to full open
    public float startTime;
    public float fractionComplete;
    public Vector3 movementOffset;          //amount door should move

    public bool doorOpensAutomatically;
    public float doorOpenAngle = 90.0f;
    public float autoDoorOpenDistance = 5.0f;
    public float autoDoorCloseDistance = 10.0f;
    public float manualDoorOpenDistance = 3.0f;
    public bool canCloseDoor = true;
    public float stayOpenPauseTime = 4.0f;  //time between door fully open and closing again
    private float stayOpenTimer;

    public AudioSource audSrc;
    public AudioClip doorSound;
    public AudioClip unlockSound;
    public AudioClip errorSound;

    public bool doorIsOpen;

    private Transform startTransform;
    private Vector3 startPosition;
    private Vector3 targetPosition;
    private GameObject player;
    private Vector3 defaultRot;
    private Vector3 openUpRot;
    private Vector3 openDownRot;
    private float playerApproachAngle;
    private UnityEngine.AI.NavMeshObstacle navObstacle;


    void Start(){
        defaultRot = this.transform.eulerAngles;
        openUpRot = new Vector3(defaultRot.x,defaultRot.y + doorOpenAngle,defaultRot.z);
        openDownRot = new Vector3(defaultRot.x,defaultRot.y + -doorOpenAngle, defaultRot.z);

        // Transform is a reference, so this tracks the door's live transform rather than a
        // snapshot; startPosition is the copied value the lerp uses.
        startTransform = doorObject.transform;
        startPosition = doorObject.transform.position;
        targetPosition = startPosition + movementOffset;
        player = GameObject.FindGameObjectWithTag("Player");

        audSrc = GetComponentInChildren<AudioSource>();
        navObstacle = GetComponentInChildren<UnityEngine.AI.NavMeshObstacle>();
    }


    void Update(){
        audSrc.pitch = Time.timeScale;
        AnimateDoor();
        CheckAutoClose();
    }

    void CheckAutoClose(){
        // The timer starts at OpenDoor, so it also counts the opening animation: with journeyTime
        // 2 and stayOpenPauseTime 4 the door starts closing about 2 seconds after it is fully
        // open. CloseDoor clears doorIsOpen, which stops the count.
        if(doorIsOpen && canCloseDoor){
            stayOpenTimer += Time.deltaTime;
            if(stayOpenTimer > stayOpenPauseTime){
                CloseDoor();
            }
        }
    }

    void OpenDoor(){
        //get player angle vs door
        fractionComplete = 0;
        startTime = Time.time;
        readyToAnimate = false;
        animatingNow = true;
        doorIsOpen = true;
        audSrc.PlayOneShot(doorSound,1.0f);
        GetPlayerApproachAngle();
        stayOpenTimer = 0.0f;
    }

    void CloseDoor(){
        fractionComplete = 0;
        startTime = Time.time;
        readyToAnimate = false;
        animatingNow = true;
        doorIsOpen = false;
        audSrc.PlayOneShot(doorSound,1.0f);
    }

    void DetectPlayerAutoOpen(){
        // Distances are measured from the door's start position: below autoDoorOpenDistance it
        // opens, beyond autoDoorCloseDistance it closes, and between the two (5 to 10 by default)
        // it keeps its state.
        if(doorOpensAutomatically && readyToAnimate){
            if(Vector3.Distance(startPosition,GameObject.FindGameObjectWithTag("Player").transform.position) < autoDoorOpenDistance){
                if(!doorIsOpen && readyToAnimate){
                    OpenDoor();
                }
            }
            if(Vector3.Distance(startPosition,GameObject.FindGameObjectWithTag("Player").transform.position) > autoDoorCloseDistance){
                if(doorIsOpen && readyToAnimate && canCloseDoor){
                    CloseDoor();
                }
            }
        }         
    }

    void AnimateDoor(){
        if(animatingNow){
            // Elapsed time over journeyTime; with journeyTime 2, one second in gives 0.5, halfway.
            // Vector3.Lerp clamps the fraction at 1, so overshoot in the last frame leaves the
            // door at the end point.
            fractionComplete = (Time.time - startTime) / journeyTime;
            if(doorIsOpen){
                doorObject.transform.position = Vector3.Lerp(startPosition,targetPosition,fractionComplete);
            }
            if(!doorIsOpen && canCloseDoor){
                doorObject.transform.position = Vector3.Lerp(targetPosition,startPosition,fractionComplete);
            }
            if(fractionComplete > 1){
                readyToAnimate = true;
                animatingNow = false;
            }
        }
    }

    void GetPlayerApproachAngle(){
        var relative = startTransform.InverseTransformPoint(player.transform.position);
        // Atan2(x, z) gives the player's bearing in the door's local frame in degrees, from -180
        // to 180; adding 180 shifts it to 0 to 360, so a player straight ahead on local +z reads
        // 180.
        playerApproachAngle = Mathf.Atan2(relative.x,relative.z) * Mathf.Rad2Deg;
        playerApproachAngle += 180.0f; //currently flipped
    }

    void AttemptUnlockDoor(GameObject keyOwner){
        
        // Each matching entry unlocks the door and plays the unlock sound, so a key name held
        // twice plays it twice.
        string[] keysOwn = keyOwner.GetComponent<KeyInventory>().keysOwned.ToArray();

        if(keysOwn.Length > 0){
            foreach(string s in keysOwn){
                if(s != null && s == requiredKeyName){
                    isLocked = false;
                    audSrc.PlayOneShot(unlockSound,1.0f);
                    if(navObstacle != null){
                        navObstacle.enabled = false;
                    }
                }
            }
        }   

        if(isLocked){
            audSrc.PlayOneShot(errorSound,1.0f);
        }    
    }

    void OnTriggerEnter(Collider other){
        // The unlock attempt runs first, so a successful unlock lets an automatic door open in the
        // same trigger entry. The opening check has no tag test, so any collider can open an
        // unlocked automatic door.
        if(isLocked && other.gameObject.tag == "Player"){
            AttemptUnlockDoor(other.gameObject);
        }
        if(!doorIsOpen && doorOpensAutomatically && readyToAnimate && !isLocked){
            OpenDoor();
        }
    }
}
