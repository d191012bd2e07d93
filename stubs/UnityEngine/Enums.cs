// Stand-in for the Unity engine: key codes, body types, mask interaction, inspector attributes and LayerMask.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Provides enums, inspector attributes and LayerMask so scripts compile. The attributes here
    /// discard their arguments, and KeyCode holds only seven keys, with numeric values unlike
    /// Unity's.
    /// </summary>
    public enum KeyCode
    {
        Space, A, D, W, UpArrow, RightArrow, LeftArrow
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public sealed class SerializeField : Attribute { }

    public struct LayerMask
    {
        int mask;

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
    }
}
