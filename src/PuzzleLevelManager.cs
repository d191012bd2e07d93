/*
 * Sets up the puzzle difficulty from the first button clicked. The choice fixes the random range
 * and piece count that PuzzleGame reads, selects child 0 or 1 in mainLevel, mapScheme and
 * leftForms, then animates the choice and activates MainObject.
 */
using System;

using UnityEngine;

using DG.Tweening;

using EduUtils.Data;

using EduUtils.Events;
using EduUtils.Visual;

public class PuzzleLevelManager : MonoBehaviour 
{
	public GameObject[] Buttons;
	public Transform mainCadru;
	public GameObject MainObject;
	public ObjectSequence mainLevel;
	public ObjectSequence mapScheme;
	public ObjectSequence leftForms;

	[ReadOnly]
	public int minValue;
	[ReadOnly]
	public int maxValue;
	[ReadOnly]
	public int ObLenght;

	bool canClick = true;


	void Start()
	{
		foreach(GameObject tmpBtn in Buttons)
		{
			tmpBtn.GetOrAddComponent<MouseEventSystem>().MouseEvent += ChooseLevel;
		}
	}

	void ChooseLevel(GameObject target ,MouseEventType type)
	{
		if (type == MouseEventType.MOUSE_CLICK && canClick)
		{
			int levelIndex = Array.IndexOf(Buttons, target);  //0 pentru easy , 1 pentru hard

			canClick = false;

			if(levelIndex == 0)
			{
				// Easy draws image indexes 0 to 7 for 8 pieces, and the hard branch uses 0 to 12
				// for 13. ObLenght is one more than maxValue, giving one piece per index from 0.
				minValue = 0;
				maxValue = 7;
				ObLenght = 8;
				mainLevel.setCurrentChildIndex((uint)0);

				mapScheme.setCurrentChildIndex((uint)0);
				leftForms.setCurrentChildIndex((uint)0);
				Buttons[1].GetComponent<SpriteRenderer>().DOFade(0, 1f).SetDelay(1).OnComplete(() =>
				{
					Buttons[0].transform.DOMoveX(0, 1f).OnComplete(CreateGame);
				});
			}
			else
			{
				minValue = 0;

				maxValue = 12;

				mainLevel.setCurrentChildIndex((uint)1);

				mapScheme.setCurrentChildIndex((uint)1);
				leftForms.setCurrentChildIndex((uint)1);
				ObLenght = 13;

				Buttons[0].GetComponent<SpriteRenderer>().DOFade(0, 1f).OnComplete(() =>
				{
					Buttons[1].transform.DOMoveX(0, 1f).OnComplete(CreateGame);
				});
			}

		}
	}
	void CreateGame()
	{
		// MainObject is activated only after the slide completes.
		mainCadru.transform.DOMoveX(19.07f, 1f).SetEase(Ease.InOutBack).OnComplete(()=>
		                     {
		                     	MainObject.SetActive(true);
		                     });
	}

	
}
