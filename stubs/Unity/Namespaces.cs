// Unity packages that src/ names in a using directive: only what it calls (Unity.Mathematics'
// math.max); the others need one type for the namespace to exist.
namespace Unity.Mathematics
{
    public static class math
    {
        public static int max(int x, int y) => x > y ? x : y;
    }
}
namespace Unity.VisualScripting { internal static class Placeholder { } }
namespace Unity.Collections.LowLevel.Unsafe { internal static class Placeholder { } }
namespace UnityEngine.Rendering { internal static class Placeholder { } }
namespace UnityEngine.Profiling { internal static class Placeholder { } }
namespace UnityEngine.Android { internal static class Placeholder { } }
namespace UnityEngine.Audio { internal static class Placeholder { } }
namespace UnityEngine.Scripting { internal static class Placeholder { } }
