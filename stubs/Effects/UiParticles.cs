// Stand-in for UiParticles: the UI particle renderer component, keeping its render mode.
using UnityEngine;

namespace UiParticles
{
    public enum UiParticleRenderMode { Billboard }

    public class UiParticles : MonoBehaviour
    {
        public UiParticleRenderMode RenderMode;
    }
}
