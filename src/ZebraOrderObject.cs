/*
 * Pairing token: index links animals to targets; selected is its highlight, hidden at start.
 */
using UnityEngine;

public class ZebraOrderObject : MonoBehaviour {

    public GameObject selected;
    public int index;

	void Start () {
        selected.SetActive(false);
	}
}
