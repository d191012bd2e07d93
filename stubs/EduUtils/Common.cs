// Replacement for the EduUtils library: array shuffling, the ReadOnly attribute and the namespaces that are imported but unused
// (each holds one internal type, because a namespace without types does not reach the referencing assembly).
using UnityEngine;

namespace EduUtils.Common
{
    public static class ArrayUtils
    {
        // Fisher-Yates shuffle in place.
        public static void randomize<T>(ref T[] array)
        {
            for (int i = array.Length - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                T t = array[i];
                array[i] = array[j];
                array[j] = t;
            }
        }
    }
}

namespace EduUtils.Data { internal static class Namespace { } }
namespace EduUtils.Runtime { internal static class Namespace { } }
namespace EduUtils.ExceptionHandler { internal static class Namespace { } }
namespace EduUtils.Localization { internal static class Namespace { } }
namespace EduUtils.DraggableObject { internal static class Namespace { } }
namespace EduUtils.Behaviours { internal static class Namespace { } }

// Marks a field the inspector shows but does not let edit.
[System.AttributeUsage(System.AttributeTargets.Field)]
public class ReadOnlyAttribute : PropertyAttribute { }
