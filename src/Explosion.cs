/*
 * Keeps the explosion sound's pitch equal to the time scale each frame and disables its sphere
 * collider 0.3 seconds after Start.
 */
using UnityEngine;

public class Explosion : MonoBehaviour{

    AudioSource audSrc;

    void Awake(){
        audSrc = GetComponent<AudioSource>();
    }

    void Start(){
        Invoke("DestroyCollider",0.3f);
    }

    void Update(){
        audSrc.pitch = Time.timeScale;
    }

    void DestroyCollider(){
        GetComponent<SphereCollider>().enabled = false;
    }
}
