/*
 * Draws a radius-3 circle in the XY plane around this object with a LineRenderer it adds to
 * itself: Awake sets the vertex count once, then Update recomputes every vertex from the object's
 * current position each frame, so the ring follows the object.
 */
using UnityEngine;

public class DrawCircle : MonoBehaviour{
    int size;
    LineRenderer lineRenderer;
    float theta_scale = 0.01f;
    float radius = 3.0f;

    void Awake(){
        // 2π / 0.01 is about 628.3; the cast truncates to 628 and the increment makes 629
        // vertices.
        float sizeValue = (2.0f * Mathf.PI) / theta_scale;
        size = (int)sizeValue;
        size++;
        lineRenderer = gameObject.AddComponent<LineRenderer>();
        lineRenderer.material = new Material(Shader.Find("Particles/Additive"));

        lineRenderer.SetWidth(0.02f, 0.02f);
        lineRenderer.SetVertexCount(size);
    }

    void Update(){
        Vector3 pos;
        float theta = 0f;
        for (int i = 0; i < size; i++){
            theta += (2.0f * Mathf.PI * theta_scale);
            float x = radius * Mathf.Cos(theta);
            float y = radius * Mathf.Sin(theta);
            x += gameObject.transform.position.x;
            y += gameObject.transform.position.y;
            pos = new Vector3(x, y, 0);
            lineRenderer.SetPosition(i, pos);
        }
    }
}
