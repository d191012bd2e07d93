// Stand-in for TextMesh Pro: the namespace some games import; none of its types is used.
// An empty namespace leaves no trace in the assembly, so one internal type keeps it there.
namespace TMPro { internal static class Namespace { } }
