/*
 * Runs a golf counting game. Each round a monkey rises from a pit holding a number, every ball
 * gets a different number, and one randomly chosen ball is overwritten with the monkey's number.
 * Clicking that ball swings the club and sends the ball jumping into the pit; after Resset the
 * next round starts two seconds later, until Asked reaches ToAsk. Clicking any other ball freezes
 * it and costs a life, ending with die(0) at zero. canClick gates input: RotateBalls sets it once
 * the balls settle, and a good hit clears it.
 */
using EduUtils.Interface;
using EduUtils.GameUtil;
using EduUtils.Sound;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Visual;

public class MonkeysGolfGameScript : MainGameScript {

    public LifeHUD lifeHUD;
    public AudioClip goodFX, badFX, pokFX;

    public GameObject[] GolfBalls, spriteMask;
    ObjectSequence[] GolfBallSequence;
    public ParticleSystemCleaner poofFX;
    public GameObject GolfCross;
    public GolfGameManager manager;

    ObjectSequence monkeyHeadTransform;

    public GameObject[] Pits;
    public ObjectSequence[] Monkeys;
    Randomizer MonkeyRnd, PitRnd, ballSequenceRandom, ballNumberRnd;
    int goodBallIndex;

    /// <summary>
    /// moveValue is how far the monkey rises, delay is the wait before the balls are straightened,
    /// and rotIndex is the club's backswing angle in degrees.
    /// </summary>
    public float moveValue, delay, rotIndex;

    int pitIndex;
    Vector3 monkeyInitPosition, GolfCrossInitPosition;
    Vector3[] BallsInitPositions;

    Randomizer monkeyNumberRnd;

    [ReadOnly]
    public int Asked = 0;

    public int ToAsk;

    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;
    SoundClip pokFXClip;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        pokFXClip = sManager.addSound(pokFX, "SFX");

        // goodBallIndex is drawn from 0..GolfBalls.Length-1, while ball and monkey numbers share
        // the manager's minValue..maxValue range.
        ballSequenceRandom = new Randomizer(0, GolfBalls.Length - 1, true);

        ballNumberRnd= new Randomizer(manager.minValue, manager.maxValue, true);

        // Both randomizers span 0 and 1, so only the first two pits and the first two monkey
        // children are ever chosen.
        MonkeyRnd = new Randomizer(0, 1, true);
        PitRnd = new Randomizer(0, 1, true);

        GolfCrossInitPosition = GolfCross.transform.position;
        BallsInitPositions = new Vector3[GolfBalls.Length];

        monkeyNumberRnd = new Randomizer(manager.minValue, manager.maxValue, true);

        for (int i = 0; i < GolfBalls.Length; i++)
        {
            BallsInitPositions[i] = GolfBalls[i].transform.position;
            GolfBalls[i].GetOrAddComponent<MouseEventSystem>().MouseEvent += GolfBallHasClicked;

        }
        putQ();

    }

    void putQ()
    {


        goodBallIndex = ballSequenceRandom.getRandom();



        do
        {
            // The loop exits at the first pick that differs from lastMonkeyIndex, which starts at
            // -1 and is set back to -1 by Resset.
            pitIndex=PitRnd.getRandom();
        } while (lastMonkeyIndex == pitIndex);

        lastMonkeyIndex = pitIndex;

        Monkeys[pitIndex].setCurrentChildIndex(MonkeyRnd.getRandom());
        Monkeys[pitIndex].gameObject.SetActive(true);
        spriteMask[pitIndex].gameObject.SetActive(true);
        monkeyInitPosition = Monkeys[pitIndex].transform.position;

        Vector3 monkeyMovePosition = new Vector3(Monkeys[pitIndex].transform.position.x, Monkeys[pitIndex].transform.position.y + moveValue);

        Monkeys[pitIndex].transform.DOLocalMove(monkeyMovePosition, 1f);

        GolfBallSequence = new ObjectSequence[GolfBalls.Length];

        int tempMonkeyIndex = 0;
        // usedMonkeyNumberSequence is never cleared, so monkey numbers never repeat within a game.
        // The manager range must therefore hold at least ToAsk values, or this loop can't end.
        do
        {
            tempMonkeyIndex = monkeyNumberRnd.getRandom();
        } while (usedMonkeyNumberSequence.Contains(tempMonkeyIndex));

        usedMonkeyNumberSequence.Add(tempMonkeyIndex);



        Monkeys[pitIndex].CurrentChild.transform.GetChild(0).GetComponent<ObjectSequence>().setCurrentChildIndex(tempMonkeyIndex);


        // Each ball gets a number unused this round and different from the monkey's, so the range
        // needs more values than there are balls. With range 1..10, monkey 4, three balls drawn as
        // 7, 2, 9 and goodBallIndex 1, the balls end up showing 7, 4, 9.
        for (int i = 0; i < GolfBalls.Length; i++)
        {
            int randomNumberForBall = 0;
            do
            {
                randomNumberForBall = ballNumberRnd.getRandom();
            } while (usedNumbers.Contains(randomNumberForBall) || randomNumberForBall==tempMonkeyIndex);

            usedNumbers.Add(randomNumberForBall);

            GolfBallSequence[i] = GolfBalls[i].transform.GetChild(0).GetComponent<ObjectSequence>();
            GolfBallSequence[i].setCurrentChildIndex(randomNumberForBall);

            // Gravity 3 and an enabled collider let the balls drop into place; gravity is cleared
            // again on a hit, on a miss and in Resset.
            GolfBalls[i].GetComponent<Rigidbody2D>().gravityScale = 3;
            GolfBalls[i].GetComponent<CircleCollider2D>().enabled = true;
        }

        GolfBallSequence[goodBallIndex].setCurrentChildIndex(tempMonkeyIndex);
        PerformSelectedGoodBall();

        StartCoroutine(RotateBalls());
    }


    void PerformSelectedGoodBall()
    {
        // The good ball gets sorting order 6, its number 7 and the number's children 8, so it
        // draws above lower-ordered sprites during its jump; Resset puts these back to 0 and 1.
        GolfBalls[goodBallIndex].GetComponent<SpriteRenderer>().sortingOrder = 6;
        GolfBallSequence[goodBallIndex].CurrentChild.GetComponent<SpriteRenderer>().sortingOrder = 7;

        GameObject[] arrayChildrens = new GameObject[GolfBallSequence[goodBallIndex].CurrentChild.transform.childCount];
        for (int i = 0; i < arrayChildrens.Length; i++)
        {
            arrayChildrens[i] = GolfBallSequence[goodBallIndex].CurrentChild.transform.GetChild(i).gameObject;
            arrayChildrens[i].GetComponent<SpriteRenderer>().sortingOrder = 8;
        }
    }

    IEnumerator RotateBalls()
    {
        // With three balls, clicks open delay + 0.15 + 0.5 seconds after putQ; each ball starts
        // its one-second rotation 0.05 s after the previous one.
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < GolfBalls.Length; i++)
        {
            GolfBalls[i].transform.DORotate(Vector3.zero, 1f);
            yield return new WaitForSeconds(0.05f);
        }
        yield return new WaitForSeconds(0.5f);

        canClick = true;
    }

    /// <summary>
    /// xValue and yValue offset the club's target from the ball; power and duration shape the
    /// ball's single jump.
    /// </summary>
    public float xValue, yValue, power,
        duration;

    bool canClick;

    void GolfBallHasClicked(GameObject target, MouseEventType type)
    {
       
        if (type == MouseEventType.MOUSE_BUTTON_RELEASED && canClick)
        {

            // IndexOf maps the clicked object back to its slot, which lines up with goodBallIndex
            // and BallsInitPositions.
            int targetIndex = System.Array.IndexOf(GolfBalls, target);

            if (targetIndex == goodBallIndex)
            {
                Debug.Log("Good!");
                sManager.Play(goodFXClip);
                // Clicks stay off from here until the next round's RotateBalls, so a good hit
                // can't be counted twice.
                Asked++;
                canClick = false;
                target.GetComponent<Rigidbody2D>().gravityScale = 0;

                Vector3 endPosition = new Vector3(target.transform.position.x - xValue,
                    target.transform.position.y + yValue);

                Vector3 ballRot = new Vector3(0, 0, -90);

                GolfCross.transform.DOMove(endPosition, 1f).OnComplete(delegate ()
                {
                    for (int i = 0; i < GolfBalls.Length; i++)
                    {
                        if (i != goodBallIndex)
                        {
                            // Wrong balls slide back to their start positions tilted -90 degrees,
                            // and RotateBalls straightens them next round.
                            GolfBalls[i].transform.DOMove(BallsInitPositions[i], 1.5f);
                            GolfBalls[i].transform.DORotate(ballRot, 1f);
                            GolfBalls[i].GetComponent<Rigidbody2D>().gravityScale = 0;
                        }
                    }

                    // The club swings to rotIndex for 0.6 s and back for 0.3 s before the hit
                    // sound and ballWasHit.
                    this.GolfCross.transform.DORotate(new Vector3(0, 0, rotIndex), 0.6f).OnComplete(delegate ()
                    {
                        this.GolfCross.transform.DORotate(Vector3.zero, 0.3f).OnComplete(delegate ()
                        {
                            sManager.Play(pokFXClip);
                            this.ballWasHit(target, targetIndex);
                        });
                    });
                });



            }
            else
            {

                // A missed ball is frozen and its collider disabled, but canClick stays true so
                // the player can try another ball.
                GolfBalls[targetIndex].GetComponent<Rigidbody2D>().gravityScale = 0;
                GolfBalls[targetIndex].GetComponent<CircleCollider2D>().enabled = false;

                GolfBalls[targetIndex].transform.DOShakeScale(0.5f, 0.2f, 10, 0);
                Debug.Log("Bad!");

                sManager.Play(badFXClip);
                if (lifeHUD.decreaseLifes() <= 0)
                {
                    canClick = false;
                    CancelInvoke();
                    StopAllCoroutines();

                    Debug.Log("END GAME BAD");
                    die(0);
                }


            }

        }
    }

    void ballWasHit(GameObject target, int targetIndex)
    {


        // The monkey sinks back after a 0.45 s delay; the landing point is taken 0.5 units right
        // of where it stands now.
        Monkeys[pitIndex].transform.DOMove(monkeyInitPosition, 0.5f).SetDelay(0.45f);

        Vector3 Position = new Vector3(Monkeys[pitIndex].transform.position.x + 0.5f, Monkeys[pitIndex].transform.position.y);
        monkeyHeadTransform = Monkeys[pitIndex].CurrentChild.transform.GetChild(1).GetComponent<ObjectSequence>();
        monkeyHeadTransform.setCurrentChildIndex(1);

        StartCoroutine(poofStrechFX(Position));

        target.transform.DOJump(Position, power, 1, duration).OnComplete(delegate ()
        {

            sManager.Play(pokFXClip);

            // The good ball and its number sprites switch to VisibleInsideMask, so they show only
            // inside the active pit's sprite mask as they move down to the monkey's start
            // position.
            SpriteMaskInteraction maskInteraction = SpriteMaskInteraction.VisibleInsideMask;

            GolfCross.transform.position = GolfCrossInitPosition;


            GolfBalls[goodBallIndex].GetComponent<SpriteRenderer>().maskInteraction = maskInteraction;
            GolfBallSequence[goodBallIndex].CurrentChild.GetComponent<SpriteRenderer>().maskInteraction = maskInteraction;

            GameObject[] arrayChildrens = new GameObject[GolfBallSequence[goodBallIndex].CurrentChild.transform.childCount];
            for (int i = 0; i < arrayChildrens.Length; i++)
            {
                arrayChildrens[i] = GolfBallSequence[goodBallIndex].CurrentChild.transform.GetChild(i).gameObject;
                arrayChildrens[i].GetComponent<SpriteRenderer>().maskInteraction = maskInteraction;
            }

            // Resset runs before the end check, so the last round also puts the balls back and
            // hides the monkeys before die(1).
            GolfBalls[targetIndex].transform.DOMove(monkeyInitPosition, 0.5f).OnComplete(delegate ()
            {
                Resset();

                if (Asked >= ToAsk)
                {
                    canClick = false;

                    CancelInvoke();
                    StopAllCoroutines();

                    Debug.Log("END GAME GOOD!");
                    die(1);
                    return;
                }
                else
                {
                    // Invoke calls putQ by name after 2 seconds; CancelInvoke on the end paths
                    // stops any such pending call.
                    Invoke("putQ", 2f);
                }
            });
        });
    }

    IEnumerator poofStrechFX(Vector3 gPos)
    {
        yield return new WaitForSeconds(thisDelay);
        Instantiate(poofFX, gPos, Quaternion.identity);
    }
    /// <summary>
    /// thisDelay is how long after the hit the poof effect appears at the landing point.
    /// </summary>
    public float thisDelay;

    void Resset()
    {
        // Only the per-round ball numbers are cleared; monkey numbers carry over between rounds.
        usedNumbers.Clear();
        lastMonkeyIndex = -1;

        monkeyHeadTransform.setCurrentChildIndex(0);

        for (int i = 0; i < GolfBalls.Length; i++)
        {
            GolfBalls[i].transform.position = BallsInitPositions[i];
            GolfBalls[i].GetComponent<Rigidbody2D>().gravityScale = 0;
        }

        // Pits.Length bounds this loop, so spriteMask and Monkeys need at least that many entries.
        for (int i = 0; i < Pits.Length; i++)
        {
            spriteMask[i].gameObject.SetActive(false);
            Monkeys[i].gameObject.SetActive(false);
        }

        // Mask interaction returns to VisibleOutsideMask and sorting orders to 0 and 1, undoing
        // PerformSelectedGoodBall and the pit masking.
        SpriteMaskInteraction maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;

        GolfBalls[goodBallIndex].GetComponent<SpriteRenderer>().sortingOrder = 0;
        GolfBalls[goodBallIndex].GetComponent<SpriteRenderer>().maskInteraction = maskInteraction;
        GolfBallSequence[goodBallIndex].CurrentChild.GetComponent<SpriteRenderer>().maskInteraction = maskInteraction;
        GolfBallSequence[goodBallIndex].CurrentChild.GetComponent<SpriteRenderer>().sortingOrder = 1;

        GameObject[] arrayChildrens = new GameObject[GolfBallSequence[goodBallIndex].CurrentChild.transform.childCount];
        for (int i = 0; i < arrayChildrens.Length; i++)
        {
            arrayChildrens[i] = GolfBallSequence[goodBallIndex].CurrentChild.transform.GetChild(i).gameObject;
            arrayChildrens[i].GetComponent<SpriteRenderer>().sortingOrder = 1;
            arrayChildrens[i].GetComponent<SpriteRenderer>().maskInteraction = maskInteraction;
        }

    }

    List<int> usedNumbers = new List<int>();
    List<int> usedMonkeyNumberSequence = new List<int>();
    int lastMonkeyIndex = -1;
}
