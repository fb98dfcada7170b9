/*
 * Moves an object around its start position on a sine and cosine path, can outline that path in
 * play with a LineRenderer added in Awake, and draws ellipse and cross gizmos in the editor sized
 * by lengthX, lengthY and lengthZ. startPos is the centre for movement, highlight and gizmos;
 * Start sets it, and outside play every gizmo pass does. Colliders entering its trigger are
 * parented to it so they ride along, and they are unparented on exit.
 */
using UnityEngine;

public class GizmoController : MonoBehaviour{

    [Header("Platform Movement")]
    public bool moveGameObject;
    private float timeCounterHorizontal;
    private float timeCounterVertical;

    [Header("Gizmos")]
    public bool drawGizmosInPlayMode;
    private bool hasSetEditorStartPos;

    [Header("Ellipse")]
    public bool drawEllipseInEditorXY;
    public bool drawEllipseInEditorXZ;
    public bool drawEllipseHighlightInGame;

    public Collider myCollider; 

    private Vector3 startPos;
    int size;
    LineRenderer lineRenderer;
    public float durationHorizontal = 1.0f;
    public float durationVertical = 1.0f;

    [Header("Cross")]
    public bool drawCrossInEditor = true;

    float theta_scale = 0.01f;
    float radius = 3.0f;

    [Header("Size")]
    public float lengthX = 1.0f;
    public float lengthY = 1.0f;
    public float lengthZ = 1.0f;

    void Awake(){
        // Same sizing as the circle drawer: 2π / 0.01 truncates to 628, plus one gives 629
        // highlight vertices.
        float sizeValue = (2.0f * Mathf.PI) / theta_scale;
        size = (int)sizeValue;
        size++;
        lineRenderer = gameObject.AddComponent<LineRenderer>();
        lineRenderer.material = new Material(Shader.Find("Particles/Additive"));
        
        lineRenderer.SetWidth(0.02f, 0.02f);
        lineRenderer.SetVertexCount(size);
    }

    void Start(){
        startPos = transform.position;
        myCollider = GetComponentInChildren<Collider>();
    }

    void Update(){
        if(moveGameObject){
            // Each counter gains 6 / duration radians a second; with duration 1, a full cycle of
            // 2π takes about 1.05 seconds. Unequal durations give x and y different frequencies,
            // so the path is an ellipse only when they match.
            timeCounterHorizontal += Time.deltaTime * 6.0f / durationHorizontal;
            timeCounterVertical += Time.deltaTime * 6.0f / durationVertical;
            float xAxis = Mathf.Cos(timeCounterHorizontal) * lengthX;
            float yAxis = Mathf.Sin(timeCounterVertical) * lengthY;
            float zAxis = 0.0f;

            // Cosine starts near 1, so the first moving frame places the object about lengthX
            // along x from startPos; z stays at startPos.z.
            transform.position = new Vector3(xAxis,yAxis,zAxis) + startPos;
        }

        if(drawEllipseHighlightInGame){
            lineRenderer.enabled = true;
            DrawExtents();
        } else {
            lineRenderer.enabled = false;
        }
    }

    void DrawExtents(){  
        Vector3 pos;
        float theta = 0f;
        // The outline is centred on startPos, not on the moving position, so it marks the path
        // rather than following the object.
        for (int i = 0; i < size; i++){
            theta += (2.0f * Mathf.PI * theta_scale);
            float x = lengthX * Mathf.Cos(theta);
            float y = lengthY * Mathf.Sin(theta);

            x += startPos.x;
            y += startPos.y;
            pos = new Vector3(x, y, startPos.z);
            lineRenderer.SetPosition(i, pos);
        }
    }

    void OnDrawGizmos(){
        // Outside play mode Start has not run, so the gizmos take the object's own position.
        if(!Application.isPlaying){
            startPos = transform.position;
        }
        if(drawEllipseInEditorXY){
            Gizmos.color = Color.blue;
            Vector3 pos;
            Vector3 lastPos = transform.position;

            float theta = 0f;

            // The step is 0.05 of a turn, so 40 points go round twice. Only 39 lines are drawn,
            // since the first point only seeds lastPos.
            int size = 40;
            float incValue = 0.05f;
            
            for (int i = 0; i < size; i++){
                theta += (2.0f * Mathf.PI * incValue);
                float x = lengthX * Mathf.Cos(theta);
                float y = lengthY * Mathf.Sin(theta);

                x += startPos.x;
                y += startPos.y;
                pos = new Vector3(x, y, startPos.z);
                
                if(i > 0){
                    Gizmos.DrawLine(lastPos,pos);
                }
                lastPos = pos;
            }
        }

        if(drawEllipseInEditorXZ){
            Gizmos.color = Color.blue;
            Vector3 pos;
            Vector3 lastPos = transform.position;

            float theta = 0f;

            int size = 40;
            float incValue = 0.05f;
            for (int i = 0; i < size; i++){
                theta += (2.0f * Mathf.PI * incValue);
                // Sine on x and cosine on z swap the XY ring's pairing, and the ring lies flat at
                // startPos.y.
                float x = lengthX * Mathf.Sin(theta);
                float z = lengthZ * Mathf.Cos(theta);

                x += startPos.x;
                z += startPos.z;
                pos = new Vector3(x, startPos.y, z);
                
                if(i > 0){
                    Gizmos.DrawLine(lastPos,pos);
                }
                lastPos = pos;
            }
        }

        if(drawCrossInEditor){
            Gizmos.color = Color.yellow;
            // Each arm spans the full length on either side of startPos, so the cross is twice
            // lengthX, lengthY and lengthZ across.
            Gizmos.DrawLine(startPos - Vector3.up * lengthY, startPos + Vector3.up * lengthY);
            Gizmos.DrawLine(startPos - Vector3.right * lengthX, startPos + Vector3.right * lengthX);
            Gizmos.DrawLine(startPos - Vector3.forward * lengthZ, startPos + Vector3.forward * lengthZ);
        }
    }

    void OnTriggerEnter(Collider other){
        // Parenting makes a rider on the platform move with it.
        other.transform.parent = this.transform;
    }

    void OnTriggerExit(Collider other){
        // Exit always detaches to the scene root, whatever parent the object had before entering.
        other.gameObject.transform.parent = null;
    }
}
