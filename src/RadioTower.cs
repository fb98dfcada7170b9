/*
 * Blinks a Light by switching its intensity between on and off values every blinkSpeed seconds,
 * and can pick a new random interval after each switch.
 */
using UnityEngine;

public class RadioTower : MonoBehaviour {

    public Light blinkingLight;
    public float blinkSpeed = 1;

    private float blinkTimer;

    [Header("Use Random Timing?")]
    public bool randomTiming;
    public float lightOnIntensity = 0.9f;
    public float lightOffIntensity;
    public float blinkTime_Min = 0.1f;
    public float blinkTime_Max = 0.5f;

	// Use this for initialization
	void Start () {
        blinkingLight = GetComponent<Light>();

	}
	
	// Update is called once per frame
	void Update () {

        blinkTimer += Time.deltaTime;

        if (blinkTimer > blinkSpeed)
        {
            // Any intensity other than the exact off value counts as on, so a light that starts at
            // another level turns off first.
            if (blinkingLight.intensity == lightOffIntensity)
                blinkingLight.intensity = lightOnIntensity;
            else
                blinkingLight.intensity = lightOffIntensity;

            blinkTimer = 0;

            // The new interval, 0.1 to 0.5 s by default, replaces blinkSpeed.
            if (randomTiming)
                blinkSpeed = Random.Range(blinkTime_Min, blinkTime_Max);
        }


    }
}
