// Stand-ins for editor attribute libraries: Odin (Sirenix.OdinInspector, Sirenix.Serialization)
// and NaughtyAttributes. They only mark fields for the editor's inspector; no behaviour.
using System;

namespace Sirenix.OdinInspector { }
namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class OdinSerializeAttribute : Attribute { }
}
namespace NaughtyAttributes { }
