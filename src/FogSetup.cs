/*
 * Pushes the inspector fog settings into RenderSettings on Awake, then re-applies them every frame
 * while fog is on, so play-time edits take effect.
 */
using UnityEngine;

public class FogSetup : MonoBehaviour {

    public bool ActivateFog;

    public FogMode fogMode = FogMode.Linear;

    public float LinearFogStart = 0.35f;

    public float LinearFogEnd = 0.6f;

    public float FogDensity = 1;

    public Color FogColor = Color.white;
    
    public void Awake()
    {
        RenderSettings.fog = ActivateFog;

        SetValues();
    }

    private void SetValues()
    {
        RenderSettings.fogMode = fogMode;
        RenderSettings.fogDensity = FogDensity;
        RenderSettings.fogColor = FogColor;
        RenderSettings.fogStartDistance = LinearFogStart;
        RenderSettings.fogEndDistance = LinearFogEnd;
    }

    void Update()
    {
        if (RenderSettings.fog != ActivateFog)
        {
            RenderSettings.fog = ActivateFog;
        }
        // While fog is off, the stored values are left as they were.
        if (RenderSettings.fog)
        {
            RenderSettings.fogMode = fogMode;
            RenderSettings.fogDensity = FogDensity;
            RenderSettings.fogColor = FogColor;
            RenderSettings.fogStartDistance = LinearFogStart;
            RenderSettings.fogEndDistance = LinearFogEnd;
        }
    }
}
