/*
 * Flickers a light. Every flickeringTime seconds it picks a new target intensity, the original
 * intensity times a random multiplier within range, and each frame it moves toward that target at
 * intensityChangeSpeed per second.
 */
using UnityEngine;

public class LightFlikering : MonoBehaviour {

    public float flickeringTime = 0.1f;
    public float intensityChangeSpeed = 2f;
    public float minIntensityMultiplier = 0.8f;
    public float maxIntensityMultiplier = 1.2f;
    Light lightComponent;
    float originalIntensity;
    float lastTime;
    float randomIntensity;

    private void Start() {

        lightComponent = GetComponent<Light>();
        originalIntensity = lightComponent.intensity;
    }

    void Update () {

        lightComponent.intensity = Mathf.MoveTowards(lightComponent.intensity, randomIntensity, Time.deltaTime * intensityChangeSpeed);

	    if ( Time.time - lastTime > flickeringTime){
		    randomIntensity = originalIntensity * Random.Range(minIntensityMultiplier,maxIntensityMultiplier);
		    lastTime = Time.time;
	    }
    }
}
