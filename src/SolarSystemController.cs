using UnityEngine;

public class SolarSystemController : MonoBehaviour
{
	public float rotationSpeed;			// The speed of rotation for this object.


	void Start ()
	{

	}

	void Update ()
	{
		// Scaling by deltaTime makes rotationSpeed degrees per second, independent of frame rate.
		transform.Rotate(Vector3.right * rotationSpeed * Time.deltaTime);
	}
}
