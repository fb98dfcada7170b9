/*
 * Copies the inspector fog colour into the render settings every frame, so edits apply live.
 */
using UnityEngine;

public class FogController : MonoBehaviour{

    public Color fogColor;

    void Start(){
    }

    void Update(){
        RenderSettings.fogColor = fogColor;
    }

}
