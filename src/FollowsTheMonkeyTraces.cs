/*
 * Runs a tracking quiz in which each round shows one foot track on a random background and the
 * player clicks the arrow whose index matches that track. putQ chooses the track and the zoom
 * target, fades the black screen out, and only then enables clicks. ArrowClicked pulses the
 * clicked arrow and judges it when the pulse ends. A right answer hides the other arrows and zooms
 * ThisBg under a black fade into DoNextStage, which resets ThisBg and either asks again or wins
 * once Asked reaches ToAsk. A wrong answer disables that arrow and costs a life.
 */
using UnityEngine;
using UnityEngine.UI;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Sound;
using DG.Tweening;
using EduUtils.Data;
using EduUtils.Interface;

public class FollowsTheMonkeyTraces : MainGameScript
{
	public LifeHUD lifeHUD;
	public AudioClip goodFX;
	public AudioClip badFX;
	public ParticleSystemCleaner ClickFxEffect;
	/// <summary>
	/// The order must match Foots' children, because a click is right only when its index in Arrows
	/// equals footIndex.
	/// </summary>
	public GameObject[] Arrows;
	public Transform ThisBg;
	public ObjectSequence Foots;
	public ObjectSequence Background;
	Randomizer footRandom;
	Randomizer bgRandom;
	/// <summary>
	/// Child index shown in Foots for the current round, which is also the index of the correct
	/// arrow.
	/// </summary>
	int footIndex;
	public GameObject blackScreenBg;
	public bool canClick = false;
	[ReadOnly]
	public int Asked=0;
	public int ToAsk=0;
	/// <summary>
	/// Where ThisBg moves during the zoom after a right answer; putQ sets it from footIndex.
	/// </summary>
	Vector3 CameraScalePosIndex;
	Vector3 thisBgInitialPosition;
	public float posIndex;


	SoundManager sManager;
	SoundClip goodFXClip;
	SoundClip badFXClip;

    void Start()
    {
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");

        footRandom = new Randomizer(0, 2, true);
        bgRandom = new Randomizer(0, 5, true);
        for (int i = 0; i < Arrows.Length; i++)
        {
            Arrows[i].GetOrAddComponent<MouseEventSystem>().MouseEvent += ArrowClicked;
        }
        // Stored once so that DoNextStage can undo the move made by each zoom.
        thisBgInitialPosition = ThisBg.transform.position;
        putQ();
    }

    void ArrowClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && canClick)
        {

            int targetIndex= System.Array.IndexOf(Arrows, target);
            Instantiate(ClickFxEffect, target.transform.position, Quaternion.identity);
            // Clicks stay off while the arrow pulses. After a wrong answer they come back when the
            // arrow scales back; after a right answer they stay off until the next putQ fade ends.
            canClick = false;
            Arrows[targetIndex].transform.DOScale(0.8f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                if (targetIndex == footIndex)
                {
					sManager.Play(goodFXClip);
                    Debug.Log("Good Click");
                    for (int i = 0; i < Arrows.Length; i++)
                    {
                        if (i != footIndex)
                        {
                            Arrows[i].gameObject.SetActive(false);
                        }
                    }
                    Asked+=1;
                    //Push Position
                    ThisBg.transform.DOMove(CameraScalePosIndex, 1f).SetEase(Ease.Linear);
                    blackScreenBg.GetComponent<SpriteRenderer>().DOFade(1, 1f).SetDelay(0.2f);
                    // DoNextStage runs when the 1.2s zoom to scale 1.6 ends, next to the 1s move
                    // and the fade that starts 0.2s in.
                    ThisBg.transform.DOScale(1.6f, 1.2f).SetEase(Ease.Linear).OnComplete(DoNextStage);
                    Arrows[targetIndex].transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
                }
                else
                {
					sManager.Play(badFXClip);
                    // A wrong arrow keeps its collider off until putQ turns every arrow collider
                    // back on in the next round.
                    Arrows[targetIndex].GetComponent<Collider2D>().enabled = false;
                    Debug.Log("Bad Click");
                    Arrows[targetIndex].transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).OnComplete(()=> canClick=true);

                    if (lifeHUD.decreaseLifes() <= 0)
                    {
                        Debug.Log("END GAME BAD!");
                        die(0);
                    }
                }
            });
        }

    }

    void putQ()
    {
        footIndex = footRandom.getRandom();
        Foots.setCurrentChildIndex(footIndex);
        Background.setCurrentChildIndex(bgRandom.getRandom());
        // Colliders and clicks come back only once the black screen has faded fully clear.
        blackScreenBg.GetComponent<SpriteRenderer>().DOFade(0, 1f).OnComplete(() =>
        {
            foreach (GameObject item in Arrows)
            {
                item.GetComponent<Collider2D>().enabled = true;
            }
            canClick = true;
        });

        for (int i = 0; i < Arrows.Length; i++)
        {
            Arrows[i].gameObject.SetActive(true);
        }

        // Index 0 moves ThisBg along x to 6.4, index 1 moves it along y to -4.5, and any other
        // index moves it along x to -5. The other axis keeps ThisBg's position at this moment,
        // which is the initial position that DoNextStage restores.
        if (footIndex == 0)
        {
            
            posIndex = 6.4f;
            CameraScalePosIndex = new Vector3(posIndex, ThisBg.transform.position.y, 0);
        }
        else if (footIndex == 1)
        {
            posIndex = -4.5f;
            CameraScalePosIndex = new Vector3(ThisBg.transform.position.x, posIndex, 0);
        }
        else
        {
            
            posIndex = -5;
            CameraScalePosIndex = new Vector3(posIndex, ThisBg.transform.position.y, 0);
        }
    }

	void DoNextStage()
	{
		// A zero-length tween takes the scale back to 1, and the position is set directly.
		ThisBg.transform.DOScale(1f, 0).SetEase(Ease.Linear);
		ThisBg.transform.position = thisBgInitialPosition;
		// Asked rises only on right answers, so with ToAsk set to 3 the game ends after the third
		// correct arrow.
		if (Asked >= ToAsk)
		{
			Debug.Log("END GAME GOOD!");
		    die(1);
		    canClick = false;
		}
		else
		{
			Invoke("putQ", 1f);
		}
		
	}
}
