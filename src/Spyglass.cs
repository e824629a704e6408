/*
 * On top of RotatingInspectable's camera control, zooms the player camera to spyglassFOV and fades
 * in vignette and lens distortion from a post-processing Volume, then eases all three back on
 * EndInteract. Both transitions run through the one LerpFOV coroutine held in fovCoroutine, and
 * starting either stops the one in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Pigeon;


public class Spyglass : RotatingInspectable
{
    public float spyglassFOV = 4.8f;
    public float fovSpeed;

    public Volume postProcessVolume;
    Vignette vignette;
    public float spyglassVignetteIntensity;
    float normalVignetteIntensity;
    LensDistortion lensDistortion;
    public float spyglassLensDistortionIntensity;
    IEnumerator fovCoroutine;

    void Start()
    {
        // Falls back to the first Volume found in the scene.
        if (postProcessVolume == null)
        {
            postProcessVolume = FindObjectOfType<Volume>();
        }

        postProcessVolume.profile.TryGet(out vignette);
        // The vignette strength to restore when inspection ends.
        normalVignetteIntensity = vignette.intensity.value;

        postProcessVolume.profile.TryGet(out lensDistortion);

    }

    public override void BeginInteract(PlayerInteract playerInteract)
    {
        if (postProcessVolume == null)
        {
            postProcessVolume = FindObjectOfType<Volume>();
        }

        // The profile settings are read again here in case Start has not run yet. The current
        // vignette value is stored so EndInteract can return to it, unless a fade is still running.
        postProcessVolume.profile.TryGet(out vignette);
        if (fovCoroutine == null)
        {
            normalVignetteIntensity = vignette.intensity.value;
        }
        postProcessVolume.profile.TryGet(out lensDistortion);

        base.BeginInteract(playerInteract);

        if (fovCoroutine != null)
        {
            StopCoroutine(fovCoroutine);
        }

        // Distortion is switched on before fading in. LerpFOV switches it off again once it fades
        // to 0.
        lensDistortion.active = true;

        fovCoroutine = LerpFOV(playerInteract.playerLook, spyglassFOV, spyglassVignetteIntensity, spyglassLensDistortionIntensity);
        StartCoroutine(fovCoroutine);
    }

    public override void EndInteract(PlayerInteract playerInteract)
    {
        base.EndInteract(playerInteract);

        if (fovCoroutine != null)
        {
            StopCoroutine(fovCoroutine);
        }

        // Returns to the player's normal FOV and stored vignette, with lens distortion defaulting
        // to 0.
        fovCoroutine = LerpFOV(playerInteract.playerLook, playerInteract.playerLook.fov, normalVignetteIntensity);
        StartCoroutine(fovCoroutine);
    }

    /// <summary>
    /// Replaces the base behaviour with a rotation reset when the spyglass is picked up.
    /// </summary>
    public override void OnCollect()
    {
        ResetRotation();
    }

    /// <summary>
    /// Starts from the current values, so a fade reversed mid-way continues from where it stopped.
    /// time rises by fovSpeed per second, so fovSpeed 2 gives a 0.5 s fade shaped by
    /// EaseInOutQuintic.
    /// </summary>
    IEnumerator LerpFOV(PlayerLook playerLook, float targetFOV, float targetVignette, float targetLensDistortion = 0)
    {
        float initialFOV = playerLook.camera.fieldOfView;
        float initialVignetteIntensity = vignette.intensity.value;
        float initialLensDistortionIntensity = lensDistortion.intensity.value;

        float time = 0;
        while (time < 1)
        {
            float smoothTime = EaseFunctions.EaseInOutQuintic(time);

            playerLook.camera.fieldOfView = Mathf.Lerp(initialFOV, targetFOV, smoothTime);
            vignette.intensity.Interp(initialVignetteIntensity, targetVignette, smoothTime);
            lensDistortion.intensity.Interp(initialLensDistortionIntensity, targetLensDistortion, smoothTime);

            time += fovSpeed * Time.deltaTime;

            yield return null;
        }

        // The last loop frame ran with time below 1, so the exact targets are written here.
        playerLook.camera.fieldOfView = targetFOV;
        vignette.intensity.value = targetVignette;
        lensDistortion.intensity.value = targetLensDistortion;

        if (targetLensDistortion == 0)
        {
            lensDistortion.active = false;
        }


        fovCoroutine = null;
    }
}
