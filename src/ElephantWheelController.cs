/*
 * Spins its transform around z at speed degrees per second until canRotate clears.
 */
using UnityEngine;
using DG.Tweening;

public class ElephantWheelController : MonoBehaviour
{
	public float speed = 50;
	public bool canRotate = true;

	private void Update()
	{
		if (!canRotate) return;

		transform.Rotate(0, 0, speed * Time.deltaTime);
	}
}
