/*
 * Data for one cake layer: its shapes, final slot, and current slot (-1 hides it).
 */
using UnityEngine;

public class CakeLevel : MonoBehaviour {
    

    public CakeShape[] shapes;
    public int finalIndex; // for positioning
    public int currentIndex = -1;    
}
