/*
 * Holds one palm's size and slot, which ArrangesThePalmTrees sets and then reads on clicks.
 */
using UnityEngine;
public class LevelsManager : MonoBehaviour
{
    public int size;
    public int position;
}
