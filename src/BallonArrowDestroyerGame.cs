/*
 * Runs a counting round with a colour spot and a number: some balloons get the target colour, and
 * the player pops matching ones with an arrow until the shown count is reached. LevelManager calls
 * putQ once a range is picked. putQ draws the number and colour, colours and resets the balloons,
 * hooks BallonHit to each one and starts DisplayBallons, which raises them and allows clicks.
 * BallonHit either flies the arrow to pop a good balloon or shakes a wrong one and costs a life.
 * When enough are popped, the balloons drop back and DoNext counts the question and schedules putQ
 * until ToAsk is reached, with canClick as the shared click gate throughout.
 */
using System.Collections;
using System.Collections.Generic;
using EduUtils.Events;
using UnityEngine;
using DG.Tweening;
using EduUtils.Visual;
using EduUtils.Sound;
using System;
using EduUtils.Interface;
using EduUtils.GameUtil;
using EduUtils.ExceptionHandler;

public class BallonArrowDestroyerGame : MainGameScript
{
    /// <summary>
    /// Indices into hangingBalloons that carry the target colour and are not yet popped; BallonHit
    /// removes entries and DoNext clears the list.
    /// </summary>
    List<int> goodIndexSequence = new List<int>();
    /// <summary>
    /// Indices already drawn by putQ's selection loop, so each good balloon is distinct; cleared by
    /// DoNext.
    /// </summary>
    List<int> usedNumbers = new List<int>();
    // lifes for the game
    public LifeHUD lifeHUD;
    
    // Sounds
    public AudioClip goodFX, badFX;
    
    // Game resources
    public GameObject Arrow;
    public ObjectSequence Urs;
    public LevelManager gameManager;
    
    // Particle Effects
    public ParticleSystemCleaner[] poofFX;
    
    // Baloons
    public ObjectSequence NumberSequence;
    public ObjectSequence ColorSpots;
    public GameObject BallonParent;
    public GameObject [] hangingBalloons;
    ObjectSequence[] BallonSequence;
    GameObject[] BallonsArray;
    
    // Randomizers
    Randomizer NumberRandom;
    Randomizer ColorRandom;
    Randomizer ballonRnd;
    Randomizer badColorRandom;

    // Arrow and balloons initialPosition
    Vector3 arrowInitialPosition;
    Vector3[] ballonsInitialPositions;

    // Go one index ahead for every click wich MATCHES the current index
    int NumberIndex = 0;
    int ColorIndex = 0;

    // Arrow style and speed
    public float flyDuration;
    public Ease flyStyle;
    public float Yindex;

    // Uleft; Uright; Dleft; Dright; Dmiddle; Dmiddle
    public float[] BallonPositionValue; 
    int ballonIndex;   

    // Baloons style  animation
    public Ease style;
    public float duration;

    // Success
    public bool canClick = false;
    [ReadOnly]
    public int Asked = 0;
    public int ToAsk;
    /// <summary>
    /// Number of good balloons that may stay unpopped when the round ends: muchBallsIndex, or 0
    /// when NumberIndex is 9.
    /// </summary>
    int xCount;
    int muchBallsIndex;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;

    // Return to initial positions
    public Ease returnStyle;

    // Use this for initialization
    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();

        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        

        // Randomizers
        ColorRandom = new Randomizer(0, 5, true);
        ballonRnd = new Randomizer(0, hangingBalloons.Length - 1, true);
        badColorRandom = new Randomizer(0, 5, true);


        // Store initialPosition 
        arrowInitialPosition = Arrow.transform.position;
        // Saved so putQ and ReturnBallsToInitialPositions can put each balloon back where it
        // started.
        ballonsInitialPositions = new Vector3[hangingBalloons.Length];
        for (int i = 0; i < hangingBalloons.Length; i++)
        {
            ballonsInitialPositions[i] = hangingBalloons[i].transform.position;
        }
    }

    public void putQ()
    {
        // ReturnHead, started by DoNext, turns clicks on before the new balloons rise.
        canClick = false;
        NumberRandom = new Randomizer(gameManager.minValue, gameManager.maxValue, true);
        ColorIndex = ColorRandom.getRandom(false);

        // Show The Number + Color
        ColorSpots.setCurrentChildIndex(ColorIndex);
        NumberSequence.transform.DOScale(1, 0.5f).SetDelay(0.5f);


        // Get The Values of the random and do stuff
        NumberIndex = NumberRandom.getRandom(false);

        // Integer Random.Range excludes its upper bound, so this gives 1 or 2. Example:
        // NumberIndex 7 with offset 2 shows sequence child 5 and colours 7 balloons; the round
        // ends when 2 are left, after 5 hits.
        if (NumberIndex >= 5)
        {
            muchBallsIndex = UnityEngine.Random.Range(1, 3);
        }
        else
        {
            muchBallsIndex = 1;
        }

        // At 9 no offset is used: child 9 is shown and all 9 coloured balloons must be popped.
        if (NumberIndex != 9)
        {
            NumberSequence.setCurrentChildIndex(NumberIndex - muchBallsIndex); // Show the right number
            xCount = muchBallsIndex;
        }
        else
        {
            NumberSequence.setCurrentChildIndex(NumberIndex);
            xCount = 0;
        }

        // Get the Children out of the HangingBalloons and animate them
        BallonSequence = new ObjectSequence[BallonParent.transform.childCount];
        BallonsArray = new GameObject[BallonParent.transform.childCount];

        // i advances only on an unused index, so drawing repeats until NumberIndex distinct
        // balloons are chosen; NumberIndex must not exceed the number of distinct indices
        // ballonRnd can return.
        for (int i = 0; i < NumberIndex;)
        {
            ballonIndex = ballonRnd.getRandom(false);
            if (usedNumbers.Contains(ballonIndex)) continue;
            usedNumbers.Add(ballonIndex);
            goodIndexSequence.Add(ballonIndex);
            i++;
        }


        // Bring all baloons to existence
        for (int i = 0; i < hangingBalloons.Length; i++)
        {
            hangingBalloons[i].GetComponent<SpriteRenderer>().DOFade(1, 0.1f);
            hangingBalloons[i].transform.position = ballonsInitialPositions[i];
        }


        // Show a BG Baloon and puts a color on that (if the baloon is replaced with the good index, put good color)
        for (int i = 0; i < hangingBalloons.Length; i++)
        {
            BallonSequence[i] = hangingBalloons[i].transform.GetChild(0).GetComponent<ObjectSequence>();

            // Good balloons get ColorIndex on both child sequences; child 1 is faded out below and
            // faded back in when the balloon is popped.
            if (goodIndexSequence.Contains(i))
            {
                hangingBalloons[i].transform.GetChild(0).GetComponent<ObjectSequence>().setCurrentChildIndex(ColorIndex);
                hangingBalloons[i].transform.GetChild(1).GetComponent<ObjectSequence>().setCurrentChildIndex(ColorIndex);
            }
            else
            {
                int C = 0;
                ObjectSequence tempOBJ = hangingBalloons[i].transform.GetChild(0).GetComponent<ObjectSequence>();
                // Redraws until the colour differs from ColorIndex, so a wrong balloon never shows
                // the target colour.
                do
                {
                    C = badColorRandom.getRandom(false);
                    tempOBJ.setCurrentChildIndex(C);
                    hangingBalloons[i].transform.GetChild(1).GetComponent<ObjectSequence>().setCurrentChildIndex(C);
                } while (C == ColorIndex);
            }

            hangingBalloons[i].transform.GetChild(1).GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
        }

        // Prepares BallonArray for every value at zero
        for (int i = 0; i < BallonsArray.Length; i++)
        {
            // The clickable object is the colour child currently shown, which is why BallonHit
            // finds the balloon index with Array.IndexOf on this array.
            BallonsArray[i] = BallonSequence[i].CurrentChild.gameObject;
            BallonsArray[i].GetComponent<SpriteRenderer>().DOFade(1, 0); // Baloons are supposed to show up faster
        }

        // add events
        foreach (GameObject b in BallonsArray)
        {
            // Hits and ReturnBallsToInitialPositions destroy this component, so each new round
            // gets a new one here before its handler is attached.
            b.GetOrAddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(BallonHit);
            b.GetComponent<PolygonCollider2D>().enabled = true;
        }


        StartCoroutine(DisplayBallons());
    }

    void BallonHit(GameObject target, MouseEventType type)
    {
        if (type != MouseEventType.MOUSE_CLICK || canClick == false) return;
        
        int targetIndex = System.Array.IndexOf(BallonsArray, target);
        if (goodIndexSequence.Contains(targetIndex)) // Good
        {
            sManager.Play(goodFXClip);

            // Clicks stay off until the arrow animation finishes and either turns them back on or
            // ends the round.
            canClick = false;

            goodIndexSequence.Remove(targetIndex); // Remove the right question

            Destroy(BallonsArray[targetIndex].GetComponent<MouseEventSystem>());

            Vector3 flyPosition = new Vector3(BallonsArray[targetIndex].transform.position.x, BallonsArray[targetIndex].transform.position.y - Yindex);

            Arrow.transform.DOMove(flyPosition, flyDuration).SetEase(flyStyle).OnComplete(() =>
            {

                BallonsArray[targetIndex].GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
                hangingBalloons[targetIndex].transform.GetChild(1).GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().DOFade(1, 0.5f);
                Arrow.GetComponent<SpriteRenderer>().DOFade(0, 0.5f).OnComplete(() =>
                {

                    // The round ends once only xCount good balloons remain: the balloons drop
                    // back, Urs shows child 1, and DoNext runs 2 s later.
                    if (goodIndexSequence.Count == xCount)
                    {
                        StartCoroutine(ReturnBallsToInitialPositions());
                        Urs.setCurrentChildIndex(1);
                        Invoke("DoNext", 2f);
                    }
                    else canClick = true;

                    Arrow.transform.position = arrowInitialPosition;
                    Arrow.GetComponent<SpriteRenderer>().DOFade(1, 0);
                });

                // poofFX is indexed by the balloon's colour index, so it needs one entry per
                // colour.
                Instantiate(poofFX[(int)BallonSequence[targetIndex].CurrentChildIndex], flyPosition, Quaternion.identity);
            });
            return;
        }

        // Bad
        sManager.Play(badFXClip);

        Destroy(BallonsArray[targetIndex].GetComponent<MouseEventSystem>());
        BallonsArray[targetIndex].transform.DOShakeScale(0.5f, 0.2f, 10, 0, false);
        Urs.setCurrentChildIndex(2);
        // ReturnHead restores Urs to child 0 and turns clicks back on after 0.5 s; the canClick =
        // false below covers that wait.
        StartCoroutine(ReturnHead());

        Debug.Log("Bad!");

        // Vieti

        canClick = false;

        if (lifeHUD.decreaseLifes() <= 0)
        {
            canClick = false;
            // Cancelling invokes and coroutines stops a pending DoNext, putQ or ReturnHead from
            // reopening play after die(0).
            CancelInvoke();
            StopAllCoroutines();
            Debug.Log("END GAME BAD!");
            die(0);
        }


    }

    /// <summary>
    /// Waits 0.5 s, then raises each balloon to its BallonPositionValue height 0.2 s apart, then
    /// allows clicks; BallonPositionValue needs an entry for every balloon.
    /// </summary>
    IEnumerator DisplayBallons()
    {
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < hangingBalloons.Length; i++)
        {
            hangingBalloons[i].transform.DOMoveY(BallonPositionValue[i], duration).SetEase(style);
            yield return new WaitForSeconds(0.2f);
        }

        canClick = true;
    }


    /// <summary>
    /// Drops the balloons back 0.05 s apart, waits 1 s, then removes every balloon's
    /// MouseEventSystem so no clicks land before the next putQ adds them again.
    /// </summary>
    IEnumerator ReturnBallsToInitialPositions()
    {
        // Drop to initial position
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < hangingBalloons.Length; i++)
        {
            hangingBalloons[i].transform.DOMove(ballonsInitialPositions[i], 1f).SetEase(returnStyle);
            yield return new WaitForSeconds(0.05f);
        }

        yield return new WaitForSeconds(1f);

        for (int i = 0; i < BallonsArray.Length; i++)
        {
            Destroy(BallonsArray[i].GetComponent<MouseEventSystem>());
        }

    }

    void DoNext()
    {
        // next question
        Debug.Log("GOOOD!");
        StartCoroutine(ReturnHead());

        NumberSequence.transform.DOScale(0, 0.5f).SetDelay(0.5f);

        // Both lists must be emptied because putQ appends to them; otherwise usedNumbers would
        // reject indices that are still free and stale indices would count as good.
        Asked++;
        canClick = false;
        goodIndexSequence.Clear();
        usedNumbers.Clear();

        if (Asked >= ToAsk)
        {
            canClick = false;
            Debug.Log("END GAME GOOD!");
            die(1);
        }
        else
        {
            Invoke("putQ", 1f);
        }

    }


    IEnumerator ReturnHead()
    {
        yield return new WaitForSeconds(0.5f);
        Urs.setCurrentChildIndex(0);
        canClick = true;
    }
}
