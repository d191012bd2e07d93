/*
 * Snaps its object to the pointer's world position each frame until isFollowingMouse is cleared.
 */
using UnityEngine;

public class WashItemController : MonoBehaviour
{
    public bool isFollowingMouse = true;

    private void Update()
    {
        if(!isFollowingMouse){ return; }

        Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        position.z = 0;

        transform.position = position;
    }
}
