// Stand-in for the Unity engine API (not the engine): empty namespaces the scripts import but use nothing from.
namespace Parse { public static class StandInMarker { } }
namespace BGE { public static class StandInMarker { } }
namespace UnityEngine.UI { public static class StandInMarker { } }
namespace UnityEngine.Rendering { public static class StandInMarker { } }
namespace UnityEngine.Networking { public static class StandInMarker { } }
