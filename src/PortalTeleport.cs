/*
 * Aims the partner portal's camera to match the player camera's direction relative to this portal
 * every frame, and moves the player in front of the partner portal when the player enters this
 * portal's trigger.
 */
using UnityEngine;

public class PortalTeleport : MonoBehaviour {

    public GameObject otherPortal;

    public Camera otherPortalCamera;
    public Camera thisPortalCamera;

    public GameObject player;
    public GameObject playerCamera;
    public Vector3 angleToPlayer;
    public float playerAngleY;
    public float playerAngleX;
    public float playerAngleX_Offset = 0f;

    public float playerTeleportPosOffset = 3f;

    public AudioClip sound_Teleport;


	// Use this for initialization
	void Start ()
    {

        // Each portal's camera is the first Camera found among its children.
        otherPortalCamera = otherPortal.GetComponentInChildren<Camera>();
        thisPortalCamera = GetComponentInChildren<Camera>();
	}

    // Update is called once per frame
    void Update()
    {

        // The player is looked up by name and path for as long as the camera reference is empty.
        if (playerCamera == null)
        {
            player = GameObject.Find("PlayerCharacter");
            playerCamera = GameObject.Find("PlayerCharacter/Camera");
        }
            
    
        angleToPlayer = transform.InverseTransformPoint(playerCamera.transform.position);

        // Gives the yaw and pitch of the player camera in this portal's local space: a camera at
        // local (1, 0, 1) gives a yaw of 45°.
        playerAngleY = Mathf.Atan2(angleToPlayer.x, angleToPlayer.z) * Mathf.Rad2Deg;

        playerAngleX = Mathf.Atan2(angleToPlayer.y, angleToPlayer.z) * Mathf.Rad2Deg;



        otherPortalCamera.transform.localEulerAngles = new Vector3(playerAngleX + playerAngleX_Offset, playerAngleY, 0);
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // Only the position changes; the player is placed 3 units along the partner portal's
            // forward axis.
            other.transform.position = otherPortal.transform.position + otherPortal.transform.forward * playerTeleportPosOffset;
            other.GetComponent<AudioSource>().PlayOneShot(sound_Teleport);
        }
    }
}
