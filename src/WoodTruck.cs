/*
 * Keeps one row of slot sprites per truck visual variant. It picks the row from the truck's shown
 * child and returns the slot at woodCount for the next piece.
 */
using EduUtils.GameUtil;
using EduUtils.Visual;
using TMPro;
using UnityEngine;

public class WoodTruck : MonoBehaviour
{
    public SpriteRenderer[] truck0Wood;
    public SpriteRenderer[] truck1Wood;
    public SpriteRenderer[] truck2Wood;

    public SpriteRenderer[][] allWood;

    public ObjectSequence truckRenderer;

    [ReadOnly]
    public int woodCount;

    void Start()
    {
        // Filled in Start, so getCurrentArray works only after Start has run.
        allWood = new SpriteRenderer[][]
        {
            truck0Wood, 
            truck1Wood, 
            truck2Wood
        };   
    }

    public SpriteRenderer[] getCurrentArray()
    {
        return allWood[truckRenderer.CurrentChildIndex];
    }

    public SpriteRenderer getCurrentWood()
    {
        Debug.Log("Returning wood:" + woodCount + " from: truck" + truckRenderer.CurrentChildIndex + "Wood");
        // woodCount must be below the row length; SignClick only loads trucks holding fewer than
        // six.
        return getCurrentArray()[woodCount];
    }
}
