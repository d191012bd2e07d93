/*
 * Board piece state: position is its current cell, target the cell it moves to. Equal type means a
 * match; the flags gate clicks, matching and falling in Crush.
 */
using System;
using EduUtils.GameUtil;
using UnityEngine;

public abstract class CrushCandyElement : MonoBehaviour
{
    public GridPoint position;
    public bool matchable;
    public bool movable;
    public int type;
    public GridPoint target;
    public bool isFalling;
    public bool isBlocking;

    public bool willMoveToMatch;

    public abstract void Explode();
    public abstract void Selected();
    public abstract void UnSelected();
    public abstract bool BottomedOut();

    public override string ToString()
    {
        return "Type=" + type + " Location=" + position.ToString();
    }
}
