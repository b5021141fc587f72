/*
 * Fits the NGUI camera and its UIRoot to a 1280 by 800 design size once, at start.
 */
using UnityEngine;
public class NGUICameraScript : MonoBehaviour
{
    public static float BASE_WIDTH = 1280;
    public static float BASE_HEIGHT = 800;
    public Camera nguiCamera;
    void Start()
    {
        UpdateCameraSize();
    }
    void UpdateCameraSize()
    {
        float  required_aspect = BASE_WIDTH / BASE_HEIGHT;
        float current_aspect = (float)Screen.width / (float)Screen.height;
        // On wider screens, 1920x1080 has an aspect of about 1.78, above 1.6, so manualHeight
        // becomes 1080 and the size becomes 800/1080, about 0.74.
        if (current_aspect >= required_aspect)
        {
            nguiCamera.transform.parent.GetComponent<UIRoot>().manualHeight = Screen.height;
            nguiCamera.orthographicSize = BASE_HEIGHT / Screen.height;
        }
        else
        {
            nguiCamera.transform.parent.GetComponent<UIRoot>().manualHeight = 800;
            float scale = required_aspect / current_aspect;
            nguiCamera.orthographicSize = scale;
        }
    }
}
