/*
 * Runs a rotate-and-place puzzle: one image appears at a random rotation, the player turns it in
 * 90° steps with btn, then clicks the slot it belongs in. Start reads the range and piece count
 * from PuzzleManager, collects the first ObLenght slot pieces, subscribes them and shows the first
 * image. A correct click at zero rotation flies the image into its slot, and half a second later
 * TakeRandomImageWithRandomRotation picks the next unused image or ends with die(1). Wrong clicks
 * cost a life and end with die(0) when none remain.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using DG.Tweening;

using EduUtils.Data;

using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;

using EduUtils.Sound;
using EduUtils.Interface;

public class PuzzleGame : MainGameScript
{
	public LifeHUD lifeHUD;

	public AudioClip goodFX;
	public AudioClip badFX;
	public AudioClip clickFX;

	public GameObject btn;

	public ObjectSequence LvlSequence;

	public ObjectSequence mainLevel;
	ObjectSequence currentCategory;
	ObjectSequence currentImageChild;

	Randomizer rotImgRnd;

	Transform rotObject;

	GameObject[] puzzleObjects;

	ObjectSequence[] puzzleChildSequence;

	List<int> usedForms = new List<int>();
	List<GameObject> UsedImages = new List<GameObject>();

	public PuzzleLevelManager PuzzleManager;

	bool canClick = true;

	SoundManager sManager;

	SoundClip goodFXClip;
	SoundClip badFXClip;
	SoundClip clickFXClip;

	void Start()
	{
		SoundManager.reset();
		sManager = SoundManager.getInstance();

		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");
		clickFXClip = sManager.addSound(clickFX, "SFX");

		rotImgRnd = new Randomizer(PuzzleManager.minValue, PuzzleManager.maxValue, true);

		btn.GetOrAddComponent<MouseEventSystem>().MouseEvent += RotateImage;

		// Slots are matched by position: slot i in this array pairs with image index i in the
		// category sequence.
		puzzleChildSequence = mainLevel.CurrentChild.GetComponentsInChildren<ObjectSequence>();

		puzzleObjects = new GameObject[PuzzleManager.ObLenght];

		for(int i = 0; i < puzzleObjects.Length; i ++)
		{
			puzzleObjects[i] = puzzleChildSequence[i].CurrentChild.gameObject;
		}

		foreach(GameObject tmpGo in puzzleObjects)
		{
			tmpGo.GetOrAddComponent<MouseEventSystem>().MouseEvent += PuzzleImageWasClicked;
		}

		TakeRandomImageWithRandomRotation();

		LvlSequence.transform.DOScale(0.5f, 1f);
	}

	void RotateImage(GameObject target,MouseEventType type)
	{
		if (type == MouseEventType.MOUSE_CLICK && canClick)
		{
			sManager.Play(clickFXClip);
			Vector3 currRot = rotObject.transform.eulerAngles;
			currRot.z += 90;
			currRot.z = Geom.normalRotation(currRot.z);
			rotObject.transform.eulerAngles = currRot;

			// Pieces disabled by a wrong click become clickable again after a rotation, since the
			// answer may now be right. Placed pieces stay disabled.
			for (int i = 0; i < puzzleObjects.Length; i++)
			{
				if (!UsedImages.Contains(puzzleObjects[i]))
				{
					puzzleObjects[i].GetComponent<PolygonCollider2D>().enabled = true;
				}
			}
		}

	}

	void TakeRandomImageWithRandomRotation()
	{
		// usedForms gains one entry per image shown, so the game ends after ObLenght images.
		if (usedForms.Count >= PuzzleManager.ObLenght)
		{
			canClick = false;
			Debug.Log("END GAME GOOD!");
			die(1);

		}
		else
		{
			canClick = true;

			currentCategory = LvlSequence.CurrentChild.GetComponent<ObjectSequence>();

			do
			{
				currentCategory.setCurrentChildIndex(rotImgRnd.getRandom(false));
			} while (usedForms.Contains((int)currentCategory.CurrentChildIndex));

			usedForms.Add((int)currentCategory.CurrentChildIndex);

			currentImageChild = currentCategory.CurrentChild.GetComponent<ObjectSequence>();

			// The shown image takes the same child index as the slot paired with this category
			// index, so it matches that slot's piece.
			currentImageChild.setCurrentChildIndex(puzzleChildSequence[(int)currentCategory.CurrentChildIndex].CurrentChildIndex);

			Vector3 tmpRotValue = currentImageChild.CurrentChild.transform.eulerAngles;
			float[] angles = new float[] { -180f, -90f, 90f, 0f };
			int pos = UnityEngine.Random.Range(0, angles.Length - 1);

			tmpRotValue.z = angles[pos];

			currentImageChild.CurrentChild.transform.eulerAngles = tmpRotValue;

			// RotateImage turns whichever transform is stored here.
			rotObject = currentImageChild.CurrentChild.transform;
		}
	}

	void PuzzleImageWasClicked(GameObject target,MouseEventType type)
	{
		if (type == MouseEventType.MOUSE_CLICK && canClick)
		{
			int targetIndex = Array.IndexOf(puzzleObjects, target);

			float tmpZValue = currentImageChild.CurrentChild.transform.eulerAngles.z;

			// Needs both the same piece and a rotation reading 0 once rounded (it may read back as 359.99 or 1E-05).
			if (puzzleChildSequence[targetIndex].CurrentChildIndex == currentImageChild.CurrentChildIndex && Mathf.RoundToInt(tmpZValue) % 360 == 0)
			{
	
				// The placed slot stops taking clicks for the rest of the game.
				puzzleObjects[targetIndex].GetComponent<PolygonCollider2D>().enabled = false;

				UsedImages.Add(puzzleObjects[targetIndex]);

				sManager.Play(goodFXClip);

				canClick = false;

				currentImageChild.transform.DOScale(1.4f, 0.3f);
				currentImageChild.transform.DOMove(puzzleChildSequence[targetIndex].transform.position, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
				{
					currentImageChild.CurrentChild.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
					puzzleChildSequence[targetIndex].CurrentChild.GetComponent<SpriteRenderer>().DOFade(1, 0.5f).OnComplete(DoNext);

				});
				Debug.Log("Good");
			}
			else
			{
				sManager.Play(badFXClip);

				// A wrongly clicked piece stays disabled until the next rotation, so the same
				// mistake costs only one life per orientation.
				puzzleObjects[targetIndex].GetComponent<PolygonCollider2D>().enabled = false;
				Debug.Log("Bad!");
				if (lifeHUD.decreaseLifes() <= 0)
				{
					canClick = false;
					// Cancels a pending DoNext invoke so no new image appears after the loss.
					CancelInvoke();
					StopAllCoroutines();
					Debug.Log("END GAME BAD!");
					die(0);
				}

			}
		}
	}

	void DoNext()
	{
		// Invoked by method name, so renaming that method stops the game advancing without a
		// compile error.
		Invoke("TakeRandomImageWithRandomRotation", 0.5f);
	}
}
