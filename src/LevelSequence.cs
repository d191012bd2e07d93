/*
 * Holds inspector-assigned arrays of sequences and objects for numbers, giraffes and a number pad,
 * with no behavior of its own.
 */
using EduUtils.Events;
using EduUtils.Visual;
using UnityEngine;
using DG.Tweening;

public class LevelSequence : MonoBehaviour
{
    public ObjectSequence[] NumberSequence;

    public ObjectSequence[] GiraffeSequence;

    public ObjectSequence[] GiraffeHeadSequence;

    public GameObject[] NumberCadru;
    public GameObject[] Giraffe;
    public GameObject[] NumPadNumbers;

 
}
