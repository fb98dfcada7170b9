/*
 * Subtracts dmgAmount from the player's hit points each time the player enters the trigger.
 */
using UnityEngine;

public class HurtZone : MonoBehaviour{

    public int dmgAmount = 10;
    
    void OnTriggerEnter(Collider other){
        if(other.gameObject.tag == "Player"){
            other.GetComponent<PlayerController>().hitPoints -= dmgAmount;
        }
    }
}
