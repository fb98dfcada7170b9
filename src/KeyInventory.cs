/*
 * Holds the names of collected keys, which doors search for a match.
 */
using UnityEngine;
using System.Collections.Generic;


public class KeyInventory : MonoBehaviour
{
    public List<string> keysOwned = new List<string>();

}
