/*
 * A grenade explodes 2.3 seconds after Start, or on hitting an object tagged ImpactableObject or
 * Player, and plays a bounce sound on any other hit. Explode spawns the explosion, disables the
 * body and destroys the parent two seconds later.
 */
using UnityEngine;

public class GrenadeBehaviour : MonoBehaviour{
    public AudioSource audSrc;
    public AudioSource audSrc_LaunchSound;
    public AudioClip[] grenadeBounces;
    public GameObject explosion;
    public ParticleSystem particleTrail;
    public GameObject launchLight;
    public GameObject launchParticles;
    public bool hasImpacted;

    void Awake(){
        audSrc_LaunchSound.pitch = Time.timeScale;
    }

    void Start(){
        particleTrail = GetComponent<ParticleSystem>();
        audSrc = GetComponentInChildren<AudioSource>();
        Invoke("Explode",2.3f);
        Destroy(launchLight,0.1f);
    }

    void Update(){
        audSrc.pitch = Time.timeScale;
    }

    void Explode(){
        // hasImpacted makes a second call do nothing, whether it comes from the timer after an
        // impact or the reverse.
        if(!hasImpacted){
            hasImpacted = true;
            GameObject ex = Instantiate(explosion,transform.position,Quaternion.identity);
            Destroy(ex,3.0f);
            GetComponent<MeshRenderer>().enabled = false;
            GetComponent<Collider>().enabled = false;
            Destroy(GetComponent<Rigidbody>());
            // Stopping emission leaves existing trail particles to fade before CleanUp.
            particleTrail.emissionRate = 0.0f;
            Invoke("CleanUp",2.0f);
        }
    }

    void CleanUp(){
        Destroy(transform.parent.gameObject);
    }

    void OnCollisionEnter(Collision other){
        if(other.gameObject.tag == "ImpactableObject" || other.gameObject.tag == "Player"){
            Explode();
        } else {
            // Volume scales with impact speed: 8 units a second gives 0.5, and 16 or more gives
            // full volume.
            audSrc.volume = Mathf.Clamp01(other.relativeVelocity.magnitude / 16.0f);
            audSrc.PlayOneShot(grenadeBounces[Random.Range(0,grenadeBounces.Length)]);
        }
    }
}
