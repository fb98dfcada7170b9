/*
 * Colors a light from what a sensor render texture sees: every updateFrequency seconds it copies
 * the texture into a small CPU-side texture, uses one pixel as the light's color and sets
 * intensity from the color channels.
 */
using UnityEngine;

public class ReadPixelsLight : MonoBehaviour {

    public RenderTexture renderTex;
    public Texture2D renderTex2D;

    public Camera SensorCamera;
    public Light targetLight;

    public float LightIntensityMultiplier = 1;
    public float updateFrequency = 0.3f;

    public float updateTimer;


	// Use this for initialization
	void Start () {
        // A 32 × 32 RGB texture without mipmaps, reused on every read.
        renderTex2D = new Texture2D(32, 32, TextureFormat.RGB24, false);


        targetLight = GetComponentInParent<Light>();

	}
	
	// Update is called once per frame
	void Update () {
        updateTimer += Time.deltaTime;

        if (updateTimer > updateFrequency)
        {
            // The timer is reset to 0 rather than reduced, so any overshoot past the interval is
            // lost.
            updateTimer = 0;
            UpdateLightValues();
        }
	}


    void UpdateLightValues()
    {
        // ReadPixels copies from the active render target, so renderTex has to be made active
        // first; Apply uploads the copied pixels.
        RenderTexture.active = renderTex;
        renderTex2D.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
        renderTex2D.Apply();

        Color[] theseColors = renderTex2D.GetPixels();

        // Intensity is computed from the color set on the previous read, because the new color is
        // assigned below: color (0.5, 0.5, 0.5) with multiplier 1 gives 1.5.
        targetLight.intensity = 
            targetLight.color.r * LightIntensityMultiplier +
            targetLight.color.g * LightIntensityMultiplier +
            targetLight.color.b * LightIntensityMultiplier;



        Color sampleColor = renderTex2D.GetPixel(1, 1);
        // The sampled pixel is doubled, so a mid-grey reading of 0.5 becomes full white.
        targetLight.color = sampleColor * 2;


    }
}
