/*
 * Spins the key by rotateSpeed degrees about Y each frame. On player contact it adds keyName to
 * their KeyInventory and plays the pickup on the player's AudioSource, which outlives the
 * destroyed key.
 */
using UnityEngine;

public class KeyController : MonoBehaviour
{
    public string keyName;
    public AudioClip pickUpKey;
    public float rotateSpeed = 2;
	
	void Update (){
        transform.Rotate(0,rotateSpeed,0);	
	}

    public void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player"){
            other.GetComponent<KeyInventory>().keysOwned.Add(keyName);
            other.GetComponent<AudioSource>().PlayOneShot(pickUpKey);
            Destroy(this.gameObject);
        }
    }
}
