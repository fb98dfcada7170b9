/*
 * Plays the attached audio source once, the first time a collider tagged Player enters this
 * trigger.
 */
using UnityEngine;

public class StingPlayer : MonoBehaviour
{
	bool hasPlayed = false;

	void Start ()
	{
	
	}
	
	
	void Update ()
	{
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(hasPlayed == false && other.gameObject.tag == "Player")
		{
			GetComponent<AudioSource>().Play();
			hasPlayed = true;
		}
	}
}
