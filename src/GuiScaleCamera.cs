using UnityEngine;


/// <summary>
/// This scripts will scale camera view for iPad and iPhone OS, in way that both will be equal.
/// </summary>
public class GuiScaleCamera : MonoBehaviour {
    public float OrtographicSize_iPad = 50.0f;
    public float OrtographicSize_iPhone = 35.0f;

    /// <summary>
    /// Picks orthographic size once at start from screen width; 1024 pixels or more uses the tablet
    /// size, e.g. 1024 gives 50 and 960 gives 35.
    /// </summary>
    void Awake() {
        Camera selfCamera = GetComponent<Camera>();
        float scale = OrtographicSize_iPad;
        if (Screen.width >= 1024) //iPad
        {
            scale = OrtographicSize_iPad;
        }
        else //iPhone
        {
            scale = OrtographicSize_iPhone;
        }
        selfCamera.orthographicSize = scale;
    }
}
