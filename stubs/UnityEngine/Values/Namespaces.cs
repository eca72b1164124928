// Stand-in for UnityEngine namespaces the game names only in using lines.
namespace UnityEngine.Serialization
{
    internal class _NamespaceMarker
    {
    }
}

namespace UnityEngine.Analytics
{
    internal class _NamespaceMarker
    {
    }
}

namespace UnityEngine.Sprites
{
    internal class _NamespaceMarker
    {
    }
}
