using UnityEngine;

public class ObjectTurntable : MonoBehaviour
{
  public Vector3 turntableRotation;
  // Use this for initialization
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {
    // Rotates by this many degrees each frame, so speed depends on frame rate.
    transform.Rotate(turntableRotation);
  }
}
