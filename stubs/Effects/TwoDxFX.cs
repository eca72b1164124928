// Stand-in for the 2DxFX sprite shader components: blank components that keep their settings.
using UnityEngine;

public class _2dxFX_DestroyedFX_2DTK : MonoBehaviour
{
    public float Destroyed;
    public Material ForceMaterial;
}

public class _2dxFX_Shiny_Reflect : MonoBehaviour
{
}
