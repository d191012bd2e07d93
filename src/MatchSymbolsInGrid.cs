/*
 * Runs a grid quiz where each round voices a number and a coloured form, and the player must click
 * the cell whose column matches the number and whose row shows that form. Start registers sounds
 * and click handlers, gives every row a form and colour, then calls PutQ. A correct click drops
 * the wheat bag onto the cell and spawns a poof and wheat, and PoofEffectDone then asks again or
 * calls die(1) once asked reaches toAsk. Wrong clicks cost a life and end with die(0) when none
 * remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DG.Tweening;

using EduUtils.Sound;
using EduUtils.Data;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Interface;
using EduUtils.Runtime;

public class MatchSymbolsInGrid : MainGameScript
{
	public float wheatBagMoveSpeed = 1f;
	public LifeHUD lifeHUD;
	public AudioClip goodFX;
	public AudioClip badFX;
	public AudioClip[] sounds;
	public ParticleSystemCleaner poofEffectPrefab;
	public ParticleSystemCleaner goodEffectPrefab;
	public GameObject relistenBtn;
	public GameObject wheatPrefab;
	public Transform wheatBagTransform;
	public GridRep grid;
	public ObjectSequence[] forms;
	public int levelNumber;

	public struct CellPoint
	{
		public int cellX;
		public int cellY;
	} 

	public int toAsk = 7;

	private int rowAsked;
	private int colAsked;
	private int asked;
	
	private Randomizer rndRow;
	private Randomizer rndCol;

	/// <summary>
	/// Wrong cells clicked in the current round. PutQ replaces the list, so each round starts empty
	/// and a cell cannot cost a second life within one round.
	/// </summary>
	private List<GameObject> alreadyClicked;
	/// <summary>
	/// Every cell asked so far. It is never cleared, so no cell is asked twice in one game.
	/// </summary>
	private List<CellPoint> usedCells;

	public bool canClick = true;

	private bool canPlaySound = true;

	private SoundManager sManager;

	private SoundClip goodFXClip;
	private SoundClip badFXClip;
	private SoundClip[] soundFXClips;
	private AudibleSound numberSound;
	private AudibleSound coloredFormSound;

	void Start()
	{
		SoundManager.reset();
		sManager = SoundManager.getInstance();

		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");

		soundFXClips = new SoundClip[sounds.Length];
		for(int i=0; i < sounds.Length; i ++)
		{
			soundFXClips[i] = sManager.addSound(sounds[i], "SFX");
		}

		usedCells = new List<CellPoint>();

		relistenBtn.GetOrAddComponent<MouseEventSystem>().MouseEvent += RelistenButtonClicked;

		for(int i = 0; i < grid.Length; i ++)
		{
			for(int j = 0; j < grid[i].elements.Length; j ++)
			{
				grid[i][j].GetOrAddComponent<MouseEventSystem>().MouseEvent += GridCellClicked;
			}
		}

		if(levelNumber == 0)
		{
			//everyting same does not even need to put random rule 

			int numChildIndex = UnityEngine.Random.Range(0, forms[0].children.Length);
			// Every row gets the same form child, and each row's colour comes from
			// childRandomizer.
			var childRandomizer = new Randomizer(0, 3, true);
			foreach(ObjectSequence tmpForm in forms)
			{
				tmpForm.setCurrentChildIndex(numChildIndex);
				tmpForm.CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(childRandomizer.getRandom(false));
			}
		}
		else
		{
			var childRandomizer = new Randomizer (0, 3, true);

			//every number the same within each block level 

			for(int i = 0; i <= 2; i ++)
			{
				// Rows 0–2 show form 0, rows 3–5 form 1 and rows 6–7 form 2. The randomizer's rule
				// is reset before each new block, so colours are drawn again within each block.
				forms[i].setCurrentChildIndex(0); 
				forms[i].CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(childRandomizer.getRandom(false));
			}
			childRandomizer.randomRule.Reset();

			for(int i = 3; i <= 5; i ++)
			{
				forms[i].setCurrentChildIndex(1); 
				forms[i].CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(childRandomizer.getRandom(false));
			}
			childRandomizer.randomRule.Reset();

			for(int i = 6; i <= 7; i ++)
			{
				forms[i].setCurrentChildIndex(2); 
				forms[i].CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(childRandomizer.getRandom(false));
			}
		}

		rndRow = new Randomizer(0, grid.Length - 1, true);
		rndCol = new Randomizer(0, grid[0].elements.Length - 1, true);

		PutQ();
	}
		
	private void RelistenButtonClicked(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.MOUSE_CLICK && canClick && canPlaySound)
		{
			StartCoroutine(SaySound());
		}
	}

	private void GridCellClicked(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.MOUSE_CLICK && canClick && !alreadyClicked.Contains(target))
		{
			String[] splitName = target.name.Split('_');
			// Cell names carry the row and column as the second and third underscore-separated
			// parts, so a name ending in _2_3 means row 2, column 3.
			int tmpRowAsked = Int32.Parse(splitName[1]);
			if (Int32.Parse(splitName[2]) == colAsked  && tmpRowAsked == rowAsked)
			{
				canClick = false;
				Debug.Log("GOOD CLICK");

				sManager.Play(goodFXClip);

				// The bag starts above the clicked cell at y 7.5 and falls to the cell's y over
				// wheatBagMoveSpeed seconds.
				wheatBagTransform.position = new Vector3(target.transform.position.x, 7.5f, 0);
				wheatBagTransform.gameObject.SetActive(true);

				wheatBagTransform.DOMoveY(target.transform.position.y, wheatBagMoveSpeed).SetEase(Ease.InQuad).OnComplete(() =>
				{
					wheatBagTransform.gameObject.SetActive(false);

                    {
                        ParticleSystemCleaner tmpPoof = Instantiate(poofEffectPrefab, target.transform.position, Quaternion.identity);
                        tmpPoof.ParticleSystemDone += PoofEffectDone;
                        Instantiate(wheatPrefab, target.transform.position, Quaternion.identity);
                    }

                });


			}
			else
			{
				Debug.Log("BAD CLICK");

				sManager.Play(badFXClip);

				// decreaseLifes returns the lives left. At zero or below, input is locked and the
				// game ends as lost.
				if (lifeHUD.decreaseLifes() <= 0)
				{
					canClick = false;
					Debug.Log("END GAME BAD");
					die(0);

				}
				else
				{
					alreadyClicked.Add(target);
				}

			}
		}
	}

	private void PoofEffectDone(ParticleSystemEvent target)
	{
		if (asked >= toAsk)
		{
			Debug.Log("END GAME GOOD");
			die(1);
		}
		else
		{
			PutQ();
		}
	}

	private void PutQ()
	{
		// Stops any voicing still running from the previous round so the new prompt is not spoken
		// over it.
		if (!canPlaySound)
		{
			StopAllCoroutines();
			canPlaySound = true;
		}
		if (numberSound != null && numberSound.isPlaying)
		{
			numberSound.Stop();
			numberSound = null;
		}
		if (coloredFormSound != null && coloredFormSound.isPlaying)
		{
			coloredFormSound.Stop();
			coloredFormSound = null;
		}

		// Counted before the cell is chosen. With toAsk 7, the seventh correct answer leads
		// PoofEffectDone to call die(1).
		asked++;
		alreadyClicked = new List<GameObject>();

		CellPoint tmpCellAsked;
		do
		{
			rowAsked = rndRow.getRandom(false);
			colAsked = rndCol.getRandom(false);

			//this one where returning dublicate inside the grid 
			tmpCellAsked = default(CellPoint);
			tmpCellAsked.cellX = rowAsked;
			tmpCellAsked.cellY = colAsked;
		} while (usedCells.Contains(tmpCellAsked));
		usedCells.Add(tmpCellAsked);

		String formColor = forms[rowAsked].CurrentChild.GetComponent<ObjectSequence>().CurrentChild.name.Split('_')[1];
		Debug.Log("number: " + (colAsked + 1) + ", color: " + formColor + ", form: " + forms[rowAsked].CurrentChild.name);

		StartCoroutine(SaySound());

		canClick = true;
	}

	private IEnumerator SaySound()
	{
		canPlaySound = false;

		// Number clips sit at indexes from 0, one per column: column 0 plays clip 0, which the log
		// reports as number 1.
		numberSound = sManager.Play(soundFXClips[colAsked]);
		// Waits for the number clip to finish before the form clip plays. The form clip's index is
		// 10 + 4 × form index + colour index, so form 1 with colour 2 plays clip 16.
		yield return new WaitForSeconds(numberSound.Length);
		numberSound = null;

		//aici asteptam sa se termine de spus cuvintul
		coloredFormSound = sManager.Play(soundFXClips[10 + 4 * (int)forms[rowAsked].CurrentChildIndex + (int)forms[rowAsked].CurrentChild.GetComponent<ObjectSequence>().CurrentChildIndex]);
		//sound de culoare pentru tigla
		//sound of form 
		yield return new WaitForSeconds(coloredFormSound.Length);
		coloredFormSound = null;

		canPlaySound = true;
	}
}
