using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraAspectRatioSetter : MonoBehaviour
{
    /// <summary>
    /// Holds the height-to-width ratio from the latest SetCameraSize call so other code can read it
    /// without a reference to this component.
    /// </summary>
    public static float aspectRatio;

    public List<AspectRatioData> aspectRatios;

    /// <summary>
    /// Awake runs before any Start, so the layout for the screen's ratio is applied before other
    /// scripts' Start methods run.
    /// </summary>
    void Awake()
    {
        SetCameraSize();
    }
    void Update()
    {
       
    }

    void SetCameraSize()
    {
        // Height over width, so a 1080x1920 portrait screen gives 1.777 and a 1920x1080 landscape
        // screen gives 0.5625.
        float aspectRatio = (float)Screen.height / (float)Screen.width;

        CameraAspectRatioSetter.aspectRatio = aspectRatio;

        AspectRatioData thisAspectRatioData = null;
       
        // Picks the first entry whose inclusive range holds the ratio; if none matches, the loop
        // ends with the last entry still selected and that one is applied.
        for (int Iterator = 0; Iterator < aspectRatios.Count; Iterator++)
        {
            thisAspectRatioData = aspectRatios[Iterator];
            if (aspectRatio >= thisAspectRatioData.minAspectRatio && aspectRatio <= thisAspectRatioData.maxAspectRatio)
            {
                break;
            }
        }

        {
            CameraSettings CamSett;
            for (int i = 0; i < thisAspectRatioData.camerasSettings.Count; i++)
            {
                CamSett = thisAspectRatioData.camerasSettings[i];
                // Sets each listed camera's orthographic size and position to that entry's values.
                CamSett.camera.orthographicSize = CamSett.cameraSize;
                CamSett.camera.transform.position = CamSett.cameraPos;
            }
        }

        for (int Iterator = 0; Iterator < thisAspectRatioData.positionByTransform.Count; Iterator++)
        {
            PosByTransform thisPosition = thisAspectRatioData.positionByTransform[Iterator];
            // Both branches set the same localPosition value.
            if (thisPosition.transform is RectTransform)
            {
                (thisPosition.transform as RectTransform).localPosition = thisPosition.pos;
            }
            else
            {
                thisPosition.transform.localPosition = thisPosition.pos;
            }
        }

        for (int Iterator = 0; Iterator < thisAspectRatioData.activations.Count; Iterator++)
        {
            TransformActive thisActivations = thisAspectRatioData.activations[Iterator];

            if (thisActivations.transform is RectTransform)
            {
                (thisActivations.transform as RectTransform).gameObject.SetActive(thisActivations.activation);
            }
            else
            {
                thisActivations.transform.gameObject.SetActive(thisActivations.activation);
            }
        }

        for (int Iterator = 0; Iterator < thisAspectRatioData.resourcesPrefabs.Count; Iterator++)
        {
            // Load is called on each prefab entry before its Instantiate call, and the new object
            // is then activated.
            thisAspectRatioData.resourcesPrefabs[Iterator].Load();
            GameObject thisResourcePrefab = thisAspectRatioData.resourcesPrefabs[Iterator].Instantiate();
            thisResourcePrefab.SetActive(true);
        }
    }
}
