/*
 * Configures rendering quality once at start from the screen width. Screens wider than 1024 pixels
 * get the AndroidHigh preset and others get Low. Each preset sets the Unity quality level, the
 * global shader LOD cap and fog, and whether the camera's bloom and grading components run.
 */
using UnityEngine;

public class QualityAutoConfig : MonoBehaviour 
{
    void Start()
    {
        // Both effects are looked up on this same GameObject; if either is absent,
        // EnablePostProcess skips it.
        MobileBloomBravo cameraBloom = this.GetComponent<MobileBloomBravo>();
        Color3Grading cameraGrading = this.GetComponent<Color3Grading>();

        Blackboard.Quality qualityLevel = Blackboard.Instance.currentQualitySetting;

        // For example, a 1080-pixel-wide screen selects AndroidHigh, while 1024 or less, such as
        // 720, selects Low.
        if (Screen.width > 1024)
        {
            qualityLevel = Blackboard.Quality.AndroidHigh;
        }
        else
        {
            qualityLevel = Blackboard.Quality.Low;
        }

        switch (qualityLevel)
        {
            case Blackboard.Quality.Low:
                // The number is an index into the project's quality level list, so reordering that
                // list changes what each preset applies.
                QualitySettings.SetQualityLevel(2);
                // Subshaders whose LOD is above 400 are skipped, so shaders fall back to their
                // cheaper variants.
                Shader.globalMaximumLOD = 400;
                EnablePostProcess(cameraBloom, false);
                EnablePostProcess(cameraGrading, false);
                RenderSettings.fog = false;
                break;
            case Blackboard.Quality.AndroidHigh:
                QualitySettings.SetQualityLevel(2);
                Shader.globalMaximumLOD = int.MaxValue;
                EnablePostProcess(cameraBloom, false);
                EnablePostProcess(cameraGrading, false);
                RenderSettings.fog = false;
                break;
            case Blackboard.Quality.Medium:
                QualitySettings.SetQualityLevel(2);
                Shader.globalMaximumLOD = 400;
                EnablePostProcess(cameraBloom, false);
                EnablePostProcess(cameraGrading, true);
                // Of all the presets, only Medium also turns multisample anti-aliasing off here.
                QualitySettings.antiAliasing = 0;
                RenderSettings.fog = true;
                break;
            case Blackboard.Quality.High:
                Shader.globalMaximumLOD = int.MaxValue;
                EnablePostProcess(cameraBloom, true);
                EnablePostProcess(cameraGrading, true);
                QualitySettings.SetQualityLevel(3);
                RenderSettings.fog = true;
                break;
            case Blackboard.Quality.Extreme:
                Shader.globalMaximumLOD = int.MaxValue;
                EnablePostProcess(cameraBloom, true);
                EnablePostProcess(cameraGrading, true);
                QualitySettings.SetQualityLevel(3);
                RenderSettings.fog = true;
                break;
            case Blackboard.Quality.Ultra:
                Shader.globalMaximumLOD = int.MaxValue;
                EnablePostProcess(cameraBloom, true);
                EnablePostProcess(cameraGrading, true);
                QualitySettings.SetQualityLevel(4);
                RenderSettings.fog = true;
                break;
        }
    }

    void EnablePostProcess(MonoBehaviour postProcess, bool enable)
    {
        if (postProcess != null)
        {
            postProcess.enabled = enable;
        }
    }
}
