/*
 * Bubble stores its rank as the shown child index of bRenderer. Its selection is the active state
 * of selectionIndicator. BubbleMouseEvent binds the generic mouse event to Bubble.
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Visual;
using UnityEngine;

public class BubbleMouseEvent : GenericMouseEvent<Bubble> {}

public class Bubble : MonoBehaviour
{
    public ObjectSequence bRenderer;
    public GameObject selectionIndicator;

    public int rank
    {
        get { return (int)bRenderer.CurrentChildIndex; }
        set { bRenderer.setCurrentChildIndex(value); }
    }

    public bool selected
    {
        get { return selectionIndicator.activeSelf; }
        set { selectionIndicator.SetActive(value); }
    }

    public bool canClick = true;
}
