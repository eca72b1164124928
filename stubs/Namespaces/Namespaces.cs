// Stand-in for outside-library namespaces that the game imports but takes nothing from: one marker type each so the using lines compile.

namespace I2.Loc
{
    internal static class LocNamespace
    {
    }
}

namespace Hellmade.Sound
{
    internal static class SoundNamespace
    {
    }
}

namespace AudioSystem
{
    internal static class AudioSystemNamespace
    {
    }
}

namespace FenroNia
{
    internal static class FenroNiaNamespace
    {
    }
}

namespace Base
{
    internal static class BaseNamespace
    {
    }
}

namespace BankdroidPack
{
    internal static class BankdroidPackNamespace
    {
    }
}

namespace HighlightingSystem
{
    internal static class HighlightingSystemNamespace
    {
    }
}

namespace BreakInfinity
{
    internal static class BreakInfinityNamespace
    {
    }
}

namespace _2DxFX_Example
{
    internal static class DxFXExampleNamespace
    {
    }
}

namespace TUIOsharp
{
    internal static class TUIOsharpNamespace
    {
    }
}

namespace PathCreation
{
    internal static class PathCreationNamespace
    {
    }
}

namespace MarchingBytes
{
    internal static class MarchingBytesNamespace
    {
    }
}

namespace ES3Types
{
    internal static class ES3TypesNamespace
    {
    }
}

namespace DG.Tweening.Core
{
    internal static class CoreNamespace
    {
    }
}

namespace Sirenix.Serialization
{
    internal static class SerializationNamespace
    {
    }
}

namespace CodeStage.AntiCheat.Detectors
{
    internal static class DetectorsNamespace
    {
    }
}
