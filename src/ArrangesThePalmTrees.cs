/*
 * Runs a level-by-level game in which each level shows a row of palms in shuffled sizes and the
 * player must click the largest. ShowLevel reads the current stage's palms, gives each a random
 * size, hooks up clicks and slides Ground into place before clicks count. ThePalmHasClicked
 * compares the clicked palm with GoodSize and either schedules NextLvl or costs a life. NextLvl
 * advances levelIndex and moveIndex, clears the lists that ShowLevel fills, and then either
 * rebuilds the level or ends with a win.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Sound;
using System.Linq;
using DG.Tweening;
using EduUtils.Data;
using EduUtils.Interface;

public class ArrangesThePalmTrees : MainGameScript
{
	public LifeHUD lifeHUD;
	public AudioClip goodFX;
	public AudioClip badFX;
	public ParticleSystemCleaner goodEffect;
	public bool canClick=true;
	public Transform Ground;
	/// <summary>
	/// Indexed by levelIndex; the second child of each stage holds the ObjectSequence palms for
	/// that level.
	/// </summary>
	public GameObject[] PalmStages;
	LevelsManager Level;
	public int levelIndex;
	List<int> UnorderedIndexes = new List<int>();
	List<int> PalmSizes = new List<int>();
	GameObject[] thisPalms;
	ObjectSequence[] PalmsSequence;
	/// <summary>
	/// Target x for Ground's tween in ShowLevel; NextLvl lowers it by 38 for each level, so Ground
	/// slides further left each time.
	/// </summary>
	public float moveIndex;
	public float moveDuration;
	int targetIndex;
	public bool isOrdered = true;
	Vector3[] startPositions;
	public Sprite Coconut;
	int curSize;
	/// <summary>
	/// Largest size in PalmSizes for the current level; a clicked palm whose LevelsManager size
	/// equals it is the right answer.
	/// </summary>
	int GoodSize;
	SoundManager sManager;
	SoundClip goodFXClip;
	SoundClip badFXClip;

    void Start()
    {
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");

        ShowLevel();
    }

	void ShowLevel()
	{
		PalmsSequence=PalmStages[levelIndex].transform.GetChild(1).GetComponentsInChildren<ObjectSequence>();
		thisPalms=new GameObject[PalmsSequence.Length];
		startPositions = new Vector3[PalmsSequence.Length];
		// GenerateNumbers returns a random permutation of child indices with one entry per palm,
		// for example [2,0,3,1] for four palms.
		foreach(int r in GenerateNumbers(0,PalmsSequence.Length-1))
		{
			UnorderedIndexes.Add(r);
		}
		// An ascending permutation would show the palms already in order, so it gets one more
		// in-place shuffle, which can itself still come out sorted.
		if(IsSorted(UnorderedIndexes))
		{
			MixArray(UnorderedIndexes);
		}

		for (int i = 0; i < PalmsSequence.Length; i++)
		{
			startPositions[i]=PalmsSequence[i].transform.position;
			PalmsSequence[i].setCurrentChildIndex(UnorderedIndexes[i]);
			LevelsManager thislm= PalmsSequence[i].GetComponent<LevelsManager>();
			// Size counts down from the child index: with four children, index 0 gives size 4 and
			// index 3 gives size 1. The permutation [2,0,3,1] gives sizes 2,4,1,3, so GoodSize is
			// 4 and the palm in slot 1 is correct.
			thislm.size=4-(int)PalmsSequence[i].CurrentChildIndex;
			thislm.position=i;
			thisPalms[i]=PalmsSequence[i].CurrentChild.gameObject;
			curSize=thislm.size;
			PalmSizes.Add(curSize);
		}
		foreach (GameObject thisPalm in thisPalms)
		{
			thisPalm.GetOrAddComponent<MouseEventSystem>().MouseEvent += ThePalmHasClicked;
		}
		GoodSize=PalmSizes.Max();
		
		// From level index 5 on, the largest palm shows the Coconut sprite on its first child and
		// hides its second child.
		if(levelIndex>=5)
		{
			for(int i= 0; i < thisPalms.Length;i++)
			{
				if(thisPalms[i].transform.parent.GetComponent<LevelsManager>().size==GoodSize)
				{
					thisPalms[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite=Coconut;
					thisPalms[i].transform.GetChild(1).gameObject.SetActive(false);
				}
			}
		}

		// Clicks count again only after Ground finishes sliding to moveIndex.
		Ground.transform.DOMoveX(moveIndex, moveDuration).SetEase(Ease.InOutSine).OnComplete(() =>
        {
			canClick=true;
			
        });
	}

	void ThePalmHasClicked(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.DOWN && canClick==true)
		{
			// The sender must be the exact GameObject stored in thisPalms for this level, or
			// IndexOf returns -1.
			targetIndex = System.Array.IndexOf(thisPalms, target);
			if(thisPalms[targetIndex].transform.parent.GetComponent<LevelsManager>().size == GoodSize)
			{
				sManager.Play(goodFXClip);

				for(int i= 0; i < thisPalms.Length;i++)
				{
					if(i!=targetIndex)
					{
						thisPalms[i].gameObject.SetActive(false);
					}
				}
				canClick=false;
				Debug.Log("Good!");
				
				Invoke("NextLvl",1);
			}
			else
			{
				sManager.Play(badFXClip);
				// A wrong palm loses its PolygonCollider2D after the miss, and each of its
				// children shakes for half a second.
				thisPalms[targetIndex].GetComponent<PolygonCollider2D>().enabled=false;
				for (int i = 0; i < thisPalms[targetIndex].transform.childCount; i++)
				{
					thisPalms[targetIndex].transform.GetChild(i).transform.DOShakePosition(0.5f,0.2f,10);
				}
				Debug.Log("Bad!");
				if (lifeHUD.decreaseLifes() <= 0)
                {
					canClick=false;
                    Debug.Log("END GAME BAD!");
					die(0);
                }			
			}
		}
	}


	/// <summary>
	/// Builds the inclusive range mn..mx, then draws from it without replacement, so the result is
	/// a random permutation; if mx &lt; mn the list is empty. Random.Range with ints excludes its
	/// upper bound, so every remaining entry can be drawn.
	/// </summary>
	public static List<int> GenerateNumbers(int mn, int mx)
	{
		List<int> numbers = new List<int>();
		for (int i = mn; i <= mx; i++)
		{
			numbers.Add(i);
		}
		List<int> rannums = new List<int>();
		while (numbers.Count != 0)
		{
			int ram = Random.Range(0, numbers.Count);
			rannums.Add(numbers[ram]);
			numbers.RemoveAt(ram);
		}
		return rannums;
	}

	bool IsSorted(List<int> myList)
	{
		for (int i = 1; i < myList.Count; ++i)
		{
			if (myList[i - 1] > myList[i])
				return false;
		}
		return true;
	}


	/// <summary>
	/// Swaps every position with a random position anywhere in the list, in place.
	/// </summary>
	public static void MixArray(List<int> array)
	{
		for (int i = 0; i < array.Count; i++)
		{
			int rnd = Random.Range(0, array.Count);
			int temp = array[i];
			array[i] = array[rnd];
			array[rnd] = temp;
		}
	}

	void NextLvl()
	{
		levelIndex+=1;
		moveIndex-=38f;
		PalmSizes.Clear();
		UnorderedIndexes.Clear();
		// Ground's x here is where the previous level's slide ended; at -200 or less, the game
		// ends as a win instead of building another level.
		if(Ground.transform.position.x<=-200)
		{
			canClick=false;
			Debug.Log("END GAME GOOD!");
		    die(1);
		}
		else
		{
			Invoke("ShowLevel",0.2f);
		
		}
	}

	
}
