/*
 * Raises AnimDone with its own GameObject when dispatchAnimDoneEvent runs; Crush removes the
 * exploded candy then.
 */
using EduUtils.Behaviours;
using UnityEngine;
using UnityEngine.Events;

public class ExplosionEvent : MonoBehaviour
{
    public delegate void GameObjectDelegate(GameObject target);

    public event GameObjectDelegate AnimDone;

    public void dispatchAnimDoneEvent()
    {
        if (AnimDone != null) AnimDone(gameObject);
    }
}
