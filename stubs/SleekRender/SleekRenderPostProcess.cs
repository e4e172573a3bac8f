// Stand-in for the SleekRender post-processing (a renderer): its vignette settings.
using UnityEngine;

namespace SleekRender
{
    public class SleekRenderSettings
    {
        public float vignetteBeginRadius = 0.166f;
        public float vignetteExpandRadius = 1.34f;
    }

    public class SleekRenderPostProcess : MonoBehaviour
    {
        public SleekRenderSettings settings = new SleekRenderSettings();
    }
}
