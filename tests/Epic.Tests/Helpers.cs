using System.Reflection;
using Xunit;

// The engine stand-in is one player per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Epic.Tests
{
    /// <summary>Sets a component's private [SerializeField] field as a scene file would.</summary>
    static class SceneFields
    {
        public static T Set<T>(this T target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return target; }
            }
            throw new System.MissingFieldException(target.GetType().Name, field);
        }
    }
}
