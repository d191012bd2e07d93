/*
 * Supplies the candy prefab that Crush instantiates into empty cells.
 */
using UnityEngine;

public abstract class ICandyGenerator : MonoBehaviour
{
    public abstract CrushCandyElement getElement();
}
