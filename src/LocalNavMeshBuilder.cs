using UnityEngine;

/// <summary>
/// Marks the box around its object in which the nav mesh is built. Baking is the engine's work.
/// </summary>
public class LocalNavMeshBuilder : MonoBehaviour{

    // The size of the box that the nav mesh covers, centred on this object.
    public Vector3 m_Size;
}
