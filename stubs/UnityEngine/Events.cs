// Stand-in for the Unity engine: UnityAction delegates (UnityEngine.Events) and the imported but unused UnityEngine.UI.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
}

// An empty namespace leaves no trace in the assembly, so one internal type keeps it there.
namespace UnityEngine.UI { internal static class Namespace { } }
