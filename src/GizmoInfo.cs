/*
 * Shows or hides this object's mesh every frame according to showInEditorPlayMode, so toggling the
 * flag during play takes effect immediately.
 */
using UnityEngine;

public class GizmoInfo : MonoBehaviour{

    MeshRenderer meshRenderer;
    public bool showInEditorPlayMode;

    void Start(){
        meshRenderer = GetComponent<MeshRenderer>();
    }

    void Update(){
        if(showInEditorPlayMode){
            ShowMeshInEditorPlayMode();
        } else {
            HideMeshInEditorPlayMode();
        }
    }

    void ShowMeshInEditorPlayMode(){
        meshRenderer.enabled = true;
    }

    void HideMeshInEditorPlayMode(){
        meshRenderer.enabled = false;
    }
}
