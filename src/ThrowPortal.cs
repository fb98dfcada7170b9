/*
 * On a left or right mouse press, casts a ray from the screen centre through playerCamera and
 * moves that portal to the hit point, facing along the surface normal. A miss leaves the portal
 * unmoved.
 */
using UnityEngine;

public class ThrowPortal : MonoBehaviour
{

	public GameObject leftPortal;
	public GameObject rightPortal;
	public Camera playerCamera;


	void Start ()
	{
	
	}
	
	void Update ()
	{
		if(Input.GetMouseButtonDown(0))
		{
			throwPortal(leftPortal);
		}


		if(Input.GetMouseButtonDown(1))
		{
			throwPortal(rightPortal);
		}
	}


	void throwPortal(GameObject portal)
	{
		// Integer division, so a 1920 by 1080 screen gives 960 and 540.
		var centrePoint = Screen.width / 2;
		var middlePoint = Screen.height / 2;

		Ray raycast = playerCamera.ScreenPointToRay(new Vector3(centrePoint, middlePoint));
		RaycastHit raycastHit;

		if(Physics.Raycast(raycast, out raycastHit))
		{
			Quaternion hitRotation = Quaternion.LookRotation(raycastHit.normal);

			portal.transform.position = raycastHit.point;
			portal.transform.rotation = hitRotation;
		}
	}
}
