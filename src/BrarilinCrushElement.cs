/*
 * A crush-board candy. When it explodes it hides its sprite and turns on a separate explosion
 * object and animator, and while selected it shakes in endless loops. For types above 4 it leaves
 * the board along a curved path while shrinking, then destroys itself. UnSelected rewinds and
 * kills the shake tweens that Selected starts.
 */
using UnityEngine;
using DG.Tweening;

public class BrarilinCrushElement : CrushCandyElement
{	
    public GameObject explosionObject;
    public Animator explosionAnimation;
    public ExplosionEvent explosionEvent;

	SpriteRenderer sRenderer;

	void Awake()
	{
		sRenderer = this.gameObject.GetComponent<SpriteRenderer>();
	}

    /////////////////////////////////////
    /// Main method to overwrite to define the effects for the candy
    /// when exploding
    /////////////////////////////////////
    public override void Explode()
    {
		matchable = false;
		isBlocking = true;

		// The sprite is hidden instead of the GameObject being disabled, so the explosion object
		// can still show.
		sRenderer.enabled = false;
        explosionObject.SetActive(true);
        explosionAnimation.enabled = true;

    }

	Tweener shakePosition;
	Tweener shakeRotation;
	public override void Selected()
	{
		// Both shakes loop forever through SetLoops(-1) and stop only when UnSelected kills them.
		shakePosition = this.transform.DOShakePosition(.5f, new Vector3(0, .08f), 1, 200).SetEase(Ease.Linear).SetLoops(-1);
		shakeRotation = this.transform.DOShakeRotation(.2f, new Vector3(0, 0, 10), 1, 200, true).SetEase(Ease.Linear).SetLoops(-1);
	}

	public override void UnSelected()
	{
		if(shakePosition != null)
		{
			// Goto(0) puts the transform back at the tween's start pose before the kill, so the
			// candy isn't left offset or tilted.
			shakePosition.Goto(0, false);
			shakePosition.Kill(true);
		}

		if(shakeRotation != null)
		{
			shakeRotation.Goto(0, false);
			shakeRotation.Kill(true);
		}

		shakePosition = null;
		shakeRotation = null;
	}

	public override bool BottomedOut()
	{
		// Returns true only when this type animates its own exit; for other types it returns false
		// and starts nothing.
		if(type > 4)
		{

			Vector3[] path1 =
			{
			new Vector3(-0.7458082f, -4.819166f, 0),
			new Vector3(-4.991108f, -5.028747f, 0),
			new Vector3(-7.89f, -3.87f, 0)
		};
			Vector3[] path2 =
			{
			new Vector3(-0.7458082f, -4.819166f, 0),
			new Vector3(-4.991108f, -5.028747f, 0),
			new Vector3(-7.89f, -3.87f, 0)
		};
			Vector3[] path3 =
			{
			new Vector3(-0.7458082f, -4.819166f, 0),
			new Vector3(-4.991108f, -5.028747f, 0),
			new Vector3(-7.89f, -3.87f, 0)
		};
			Vector3[] path4 =
			{
			new Vector3(-0.7458082f, -4.819166f, 0),
			new Vector3(-4.991108f, -5.028747f, 0),
			new Vector3(-7.89f, -3.87f, 0)
		};
			Vector3[] path5 =
			{
			new Vector3(-0.7458082f, -4.819166f, 0),
			new Vector3(-4.991108f, -5.028747f, 0),
			new Vector3(-7.89f, -3.87f, 0)
		};
			Vector3[] path6 =
			{
			new Vector3(-0.7458082f, -4.819166f, 0),
			new Vector3(-4.991108f, -5.028747f, 0),
			new Vector3(-7.89f, -3.87f, 0)
		};
			Vector3[] path7 =
			{
			new Vector3(-0.7458082f, -4.819166f, 0),
			new Vector3(-4.991108f, -5.028747f, 0),
			new Vector3(-7.89f, -3.87f, 0)
		};
			Vector3[] path8 =
			{
			new Vector3(-0.7458082f, -4.819166f, 0),
			new Vector3(-4.991108f, -5.028747f, 0),
			new Vector3(-7.89f, -3.87f, 0)
		};

			Vector3[][] cMat =
			{
			path1,
			path2,
			path3,
			path4,
			path5,
			path6,
			path7,
			path8,
		};
			// Clearing the parent makes the tweens below move the candy in world space, unaffected
			// by the board. The path is chosen by type - 4, so type 5 uses cMat[1] and type 11
			// uses cMat[7].
			this.transform.parent = null;
			this.transform.DOMove(new Vector3(0, -3.65f), 0.7f);
			this.transform.DOPath(cMat[type - 4], 2f, PathType.CatmullRom, PathMode.TopDown2D, 10).OnComplete(doneMove);
			// The scale reaches zero over the same 2 seconds the path takes, just as doneMove
			// destroys the object.
			this.transform.DOScale(Vector3.zero, 2).SetEase(Ease.Linear);
			return true;
		}
		return false;
	}

	void doneMove()
	{
		Destroy(this.gameObject);
	}

}
