/*
 * Sets a RawImage's alpha every frame from the visualizer's mid and high values, between zero and
 * the alpha the image started with.
 */
using UnityEngine;
using UnityEngine.UI;
public class ScreenVignetteController : MonoBehaviour {

    public RawImage _rawImage;

    private float maxOpacity;
    private Color cacheColor;

    // Use this for initialization
    void Start () {
        cacheColor = _rawImage.color;
        maxOpacity = cacheColor.a;
    }

    // Update is called once per frame
    void Update () {
        float totalStrength = VisualizerFrequencyReporter.instance.midValue + VisualizerFrequencyReporter.instance.highValue;
        // Lerp clamps its factor to 0..1, so a combined value of 1 or more gives the full starting
        // opacity.
        cacheColor.a = Mathf.Lerp(0, maxOpacity, totalStrength);
        _rawImage.color = cacheColor;
    }
}
