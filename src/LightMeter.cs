/*
 * Each frame copies renderTex into a small texture and turns one pixel's colour into a brightness
 * value.
 */
using UnityEngine;

public class LightMeter : MonoBehaviour
{
	

	public RenderTexture renderTex;
	public Texture2D renderTex2D;
	public Camera LightMeterCamera;


	public float lightMeterOutput; 



	public float LightIntensityMultiplier = 1;


	void Start()
	{
		renderTex2D = new Texture2D(2, 2, TextureFormat.RGB24, false);
	}

	void Update()
	{
		RenderTexture.active = renderTex;
		renderTex2D.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
		renderTex2D.Apply();


		Color col = renderTex2D.GetPixel(1, 1);
		// Sums the three channels, so the output runs from 0 to three times
		// LightIntensityMultiplier.
		lightMeterOutput = (col.r + col.g + col.b) * LightIntensityMultiplier;
	}







}
