// Stand-in for the SleekRender post-processing package: the component and its settings asset as plain state.
using UnityEngine;

namespace SleekRender
{
    public class SleekRenderPostProcess : MonoBehaviour
    {
        public SleekRenderSettings settings;
    }

    public class SleekRenderSettings : ScriptableObject
    {
        public bool vignetteEnabled;
        public Color vignetteColor;
    }
}
