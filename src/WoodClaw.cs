/*
 * Stores the position at Awake as the home the claw returns to.
 */
using EduUtils.Visual;
using TMPro;
using UnityEngine;

public class WoodClaw : MonoBehaviour
{
    public Animator animator;

    public Vector3 startPosition;

    private void Awake()
    {
        startPosition = transform.position;
    }
}
