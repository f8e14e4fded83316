/*
 * Jitters the camera's position and rotation in a shake that fades out. Shake records the current
 * pose and sets the intensity and the decay from the chosen level. Update then shakes the camera
 * every frame, lowering the intensity until it reaches zero. EndShake then snaps the camera to a
 * fixed pose.
 */
using UnityEngine;

public class CameraShaker : SceneInstance<CameraShaker>
{
    public enum IntensityLevel
    {
        Low = 1,
        Middle = 2,
        High = 3
    }

    private const float baseShakeDecay = 0.0003f;
    private const float baseIntensity = 0.001f;

    private Vector3 originPosition;
    private Quaternion originRotation;
    private float shakeDecay;
    private float shakeIntensity;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (shakeIntensity > 0)
        {
            transform.position = originPosition + Random.insideUnitSphere * shakeIntensity;
            transform.rotation = new Quaternion(
                originRotation.x + Random.Range(-shakeIntensity, shakeIntensity) * .2f,
                originRotation.y + Random.Range(-shakeIntensity, shakeIntensity) * .2f,
                originRotation.z + Random.Range(-shakeIntensity, shakeIntensity) * .2f,
                originRotation.w + Random.Range(-shakeIntensity, shakeIntensity) * .2f);
            // Decay is taken per frame, not per second, so a shake lasts longer in real time at
            // lower frame rates.
            shakeIntensity -= shakeDecay;
            if (shakeIntensity <= 0)
            {
                EndShake();
            }
        }
    }

    public void Shake(IntensityLevel iLevel)
    {
        originPosition = transform.position;
        originRotation = transform.rotation;
        var intensity = (int)iLevel;
        // The level scales both values: High (3) gives 0.003 intensity and 0.0001 decay per frame,
        // about 30 frames. Low (1) gives 0.001 and 0.0003, which ends within 4 frames.
        shakeIntensity = baseIntensity * intensity;
        shakeDecay = baseShakeDecay / intensity;
    }

    private void EndShake()
    {
        // The resting pose is fixed at (0, 0, -100) with no rotation, not the pose that Shake
        // recorded.
        transform.position = new Vector3(0f, 0f, -100f);
        transform.rotation = Quaternion.identity;
    }
}
