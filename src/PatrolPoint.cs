/*
 * Links this waypoint to the next one; Start and Update are empty.
 */
using UnityEngine;

public class PatrolPoint : MonoBehaviour
{


  public GameObject nextWaypoint;





  void Start()
  {

  }

  void Update()
  {
  }
}
