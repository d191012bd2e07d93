/*
 * Swings the z rotation to legMoveAngle and back, each half taking legMoveSpeed seconds, and
 * repeats every legMoveTimer seconds. StopLegMove cancels the repeat and kills running tweens.
 */
using EduUtils.Visual;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class ElephantLegController : MonoBehaviour
{
    public float legMoveTimer = 1f;
    public float legMoveSpeed = 0.2f;
    public float legMoveAngle = -15f;

    void Start()
    {
        InvokeRepeating("MoveElephantLeg", 0f, legMoveTimer);
    }
    void MoveElephantLeg()
    {
        transform
            .DORotate(new Vector3(0, 0, legMoveAngle), legMoveSpeed).SetEase(Ease.Linear)
            .OnComplete(() => transform.DORotate(Vector3.zero, legMoveSpeed).SetEase(Ease.Linear));
    }


    public void StopLegMove()
    {
        CancelInvoke();
        transform.DOKill();
    }

}
