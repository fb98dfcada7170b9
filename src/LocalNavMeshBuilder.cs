using UnityEngine;

/// <summary>
/// Marks the box around its object in which the nav mesh is built. Baking is the engine's work.
/// </summary>
public class LocalNavMeshBuilder : MonoBehaviour{

    // The size of the box, centred on this object.
    public Vector3 m_Size = new Vector3(80.0f, 20.0f, 80.0f);
}
