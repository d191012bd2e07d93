// Replacement for the EduUtils library: mouse, keyboard and trigger events, GetOrAddComponent.
using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Events
{
    public enum MouseEventType { DOWN, MOUSE_BUTTON_RELEASED, MOUSE_CLICK }

    public enum KeyboardEventType { DOWN, UP }

    // Forwards Unity's mouse messages of its object; the target is the GameObject itself or its component T.
    public class GenericMouseEvent<T> : MonoBehaviour
    {
        public delegate void MouseDelegate(T target, MouseEventType type);
        public event MouseDelegate MouseEvent;

        T Target
        {
            get
            {
                if (typeof(T) == typeof(GameObject)) return (T)(object)gameObject;
                Component c = GetComponent(typeof(T));
                return c == null ? default(T) : (T)(object)c;
            }
        }

        void Raise(MouseEventType type)
        {
            MouseDelegate handler = MouseEvent;
            if (handler != null) handler(Target, type);
        }

        void OnMouseDown() { Raise(MouseEventType.DOWN); }
        void OnMouseUp() { Raise(MouseEventType.MOUSE_BUTTON_RELEASED); }
        void OnMouseUpAsButton() { Raise(MouseEventType.MOUSE_CLICK); }
    }

    public class MouseEventSystem : GenericMouseEvent<GameObject> { }

    public class SequenceMouseEvent : GenericMouseEvent<EduUtils.Visual.ObjectSequence> { }

    public class SpriteMouseEvent : GenericMouseEvent<SpriteRenderer> { }

    // Polls the watched keys each frame; a mapped key is reported as the key it stands for.
    public class KeyboardEventSystem : MonoBehaviour
    {
        public delegate void KeyboardDelegate(KeyboardEventType type, KeyCode key);
        public event KeyboardDelegate KeyBoardEvent;

        readonly Dictionary<KeyCode, KeyCode> keys = new Dictionary<KeyCode, KeyCode>();

        public void addKey(KeyCode key) { keys[key] = key; }

        public void addMap(KeyCode key, KeyCode reportedAs) { keys[key] = reportedAs; }

        void Update()
        {
            foreach (KeyValuePair<KeyCode, KeyCode> k in new List<KeyValuePair<KeyCode, KeyCode>>(keys))
            {
                if (Input.GetKeyDown(k.Key)) Raise(KeyboardEventType.DOWN, k.Value);
                if (Input.GetKeyUp(k.Key)) Raise(KeyboardEventType.UP, k.Value);
            }
        }

        void Raise(KeyboardEventType type, KeyCode key)
        {
            KeyboardDelegate handler = KeyBoardEvent;
            if (handler != null) handler(type, key);
        }
    }

    public class ColliderEventSystem : MonoBehaviour
    {
        public delegate void TriggerDelegate(ColliderEventSystem target, Collider2D other);
        public event TriggerDelegate TriggerEntered;

        void OnTriggerEnter2D(Collider2D other)
        {
            TriggerDelegate handler = TriggerEntered;
            if (handler != null) handler(this, other);
        }
    }

    public static class GameObjectExtensions
    {
        public static T GetOrAddComponent<T>(this GameObject go) where T : Component
        {
            T c = go.GetComponent<T>();
            if (c == null) c = go.AddComponent<T>();
            return c;
        }
    }
}
