/*
 * Activates each object in the inspector-assigned array when this component wakes.
 */
using UnityEngine;

public class EnableObjectsOnStartup : MonoBehaviour
{
    public GameObject[] objectsToWakeUp;

    private void Awake()
    {
        foreach (GameObject g in objectsToWakeUp)
        {
            g.SetActive(true);
        }
    }
}
