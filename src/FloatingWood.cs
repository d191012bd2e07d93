/*
 * Holds one floating piece with its wood and water variants and one highlight per wood variant.
 * highlighted reads and sets only the highlight of the shown wood child.
 */
using DG.Tweening;
using EduUtils.Visual;
using TMPro;
using UnityEngine;

public class FloatingWood : MonoBehaviour
{
    public ObjectSequence wood;
    public ObjectSequence water;
    public GameObject[] highlights;

    public bool highlighted
    {
        get { return highlights[wood.CurrentChildIndex].activeSelf; }
        set
        {
            highlights[wood.CurrentChildIndex].SetActive(value);
        }
    }

    public void ResetHighlight()
    {
        foreach (var h in highlights)
            h.SetActive(false);
    }
}
