// Stand-in for engine namespaces that the game imports but takes nothing from: one marker type each so the using lines compile.
namespace UnityEngine.Audio
{
    internal static class AudioNamespace
    {
    }
}

namespace UnityEngine.UI.Extensions
{
    internal static class UIExtensionsNamespace
    {
    }
}
