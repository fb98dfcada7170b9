/*
 * Flies the object forward along its own z axis each frame. Once its world z passes a randomised
 * threshold, it moves back to a random x and y at z -1500 with a new heading and a new threshold.
 */
using UnityEngine;

public class Spaceship : MonoBehaviour
{



	public float distanceToRespawn = 1500f;
	public float distanceToRespawn_Min = 1500f;
	public float distanceToRespawn_Max = 3000f;
	public float speed = 10f;
	public float angleVariance = 25f;
	public float X_Min = -300f;
	public float X_Max = 300f;
	public float Y_Min = 130f;
	public float Y_Max = 190f;


	void Start ()
	{
		RandomiseRotation();
	}
	

	void Update ()
	{
		transform.Translate(0, 0, speed * Time.deltaTime);

		CheckForReset();
	}


	void CheckForReset()
	{
		if(transform.position.z > distanceToRespawn)
		{
			transform.position = new Vector3(Random.Range(X_Min, X_Max), Random.Range(Y_Min, Y_Max), -1500);
			RandomiseRotation();
			RandomiseRespawnDistance();
			
		}
	}

	void RandomiseRotation()
	{
		// Range(0, 2v) minus v gives an offset from -v to +v, so an angleVariance of 25 yields -25
		// to 25.
		transform.eulerAngles = new Vector3(transform.rotation.x, transform.rotation.y + Random.Range(0f, angleVariance * 2f) - angleVariance, transform.rotation.z);
	}

	void RandomiseRespawnDistance()
	{
		distanceToRespawn = Random.Range(distanceToRespawn_Min, distanceToRespawn_Max);
	}


}
