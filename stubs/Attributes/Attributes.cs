// Stand-ins for editor attribute libraries: Odin (Sirenix.OdinInspector, Sirenix.Serialization)
// and NaughtyAttributes. The game's files import their namespaces and use nothing from them;
// each namespace holds only a marker so that it exists.

namespace Sirenix.OdinInspector
{
    internal static class NamespaceMarker { }
}
namespace Sirenix.Serialization
{
    internal static class NamespaceMarker { }
}
namespace NaughtyAttributes
{
    internal static class NamespaceMarker { }
}
