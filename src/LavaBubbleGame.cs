using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;
using Random = UnityEngine.Random;

public class LavaBubbleGame : MainGameScript
{
    [Header("Audio")] public AudioClip goodFX;
    public AudioClip clickFX;

    [Header("Objects")] public Bubble bubblePrefab;
    public Transform spawnPoint;

    [Header("Positions")] public Transform topMin;
    public Transform bottomMax;

    [Header("Level")] public float bubbleFlySpeed = 5f;
    public float spawnInterval;
    public float minimumRange;
    public int maxBubbles;

    [ReadOnly] public int collected;

    public int toCollect = 20;

    private TimeCalculator tCalc;

    private List<Bubble> bubbles = new List<Bubble>();
    public ScalingBar bar;
    [ReadOnly] public int bubbleCount;
    private bool canClick = true;

    private Bubble selectedBubble;
    private Dictionary<Bubble, Vector3> targets = new Dictionary<Bubble, Vector3>();

    private SoundManager sManager;

    private SoundClip goodFXClip;
    private SoundClip clickFXClip;

    private void Start()
    {
        //Kill all sounds
        SoundManager.reset();

        //SoundManager
        sManager = SoundManager.getInstance();
        //Sounds
        goodFXClip = sManager.addSound(goodFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");

        // Travel time is derived from distance and bubbleFlySpeed, so every bubble moves at the
        // same speed whatever the length of its path.
        tCalc = new TimeCalculator(bubbleFlySpeed, 1f);

        InvokeRepeating("addBubble", 0, spawnInterval);
    }

    private void addBubble()
    {
        // The cap is checked before spawning, so the game ends on the tick after the screen
        // reaches maxBubbles, not when the last one appears.
        if (bubbles.Count >= maxBubbles)
        {
            CancelInvoke("addBubble");
            Debug.Log("Screen is full, end game bad");

            die(0);
            return;
        }

        //Make a new Bubble
        var bubble = Instantiate(bubblePrefab);
        //Set Position 
        bubble.transform.position = spawnPoint.position;
        bubble.selected = false;
        // Each spawned bubble gets its own click listener; clicks are filtered by type, game state
        // and the bubble's own canClick flag.
        bubble.gameObject.AddComponent<BubbleMouseEvent>().MouseEvent += doBubbleClick;

        //Maybe add higher rank
        if (Random.Range(0f, 1f) < 0.2f)
            bubble.rank++;

        //Move the Bubble to a random position
        moveBubble(bubble);

        bubbles.Add(bubble);
    }

    private void doBubbleClick(Bubble target, MouseEventType type)
    {
        if (type != MouseEventType.MOUSE_CLICK) return;

        if (!canClick) return;

        if (!target.canClick) return;

        //If no bubble was slected yet
        if (selectedBubble == null)
        {
            sManager.Play(clickFXClip);

            selectedBubble = target;
            selectedBubble.selected = true;
        }
        else
        {
            //If the same bubble was clicked
            if (selectedBubble == target)
            {
                //Deselect it
                selectedBubble.selected = false;
                selectedBubble = null;
            }
            //If the current selected bubble has the same rank
            else if (selectedBubble.rank == target.rank)
            {
                sManager.Play(clickFXClip);

                // Both bubbles are locked so neither can be picked again while they travel to the
                // shared midpoint.
                selectedBubble.canClick = false;
                target.canClick = false;
                //Merge them
                var mid = Geom.getMidPont(selectedBubble.transform.position, target.transform.position);
                // Removing before adding keeps the dictionary free of duplicate keys, since either
                // bubble may still hold a wander target.
                targets.Remove(selectedBubble);
                targets.Remove(target);
                // Only the surviving bubble reserves the midpoint, so new random targets keep
                // minimumRange away from the merge spot.
                targets.Add(target, mid);

                var time = tCalc.calcTime(target.transform.position, mid);
                // Killing the running tweens stops the wander OnComplete from firing and picking a
                // fresh target mid-merge.
                target.transform.DOKill();
                selectedBubble.transform.DOKill();
                target.transform.DOMove(mid, time).SetEase(Ease.Linear);
                selectedBubble.transform.DOMove(mid, time).SetEase(Ease.Linear);

                //Do after sec
                StartCoroutine(doUniteBubbles(target, selectedBubble, time));

                selectedBubble = null;
            }
            else
            {
                Debug.Log("bad click, take life?");
                selectedBubble = null;
            }

            // Any click with a bubble already selected ends with nothing highlighted, whether it
            // merged, deselected or mismatched.
            foreach (var item in bubbles)
                item.selected = false;
        }
    }

    /// <summary>
    /// Unites the two bubbles after a short wait
    /// </summary>
    /// <param name="bubble1">first bubble</param>
    /// <param name="bubble2">second bubble</param>
    /// <param name="duration">wait duration</param>
    /// <returns></returns>
    private IEnumerator doUniteBubbles(Bubble bubble1, Bubble bubble2, float duration)
    {
        // The wait equals the travel time, so the merge happens when both bubbles meet.
        yield return new WaitForSeconds(duration);

        //If the game is dead...
        if (gameIsDead) yield break;

        sManager.Play(goodFXClip);

        //Remove the second bubble
        bubbles.Remove(bubble2);
        //Destroy it
        Destroy(bubble2.gameObject);

        //Remove old target
        targets.Remove(bubble1);
        //Increase Rank
        bubble1.rank++;

        //Check if Rank is 2
        if (bubble1.rank >= 2)
        {
            //Set End Pos
            var endPos = bubble1.transform.position;
            // The bubble sinks straight down from its current x to a fixed depth below the play
            // area.
            endPos.y = -7.05f;
            //Remove the bubble from the pool
            bubbles.Remove(bubble1);

            //Increase Collected
            collected++;

            //Move the Bubble down into the lava
            bubble1.transform.DOMove(endPos, 0.5f).SetEase(Ease.Linear);
            //Wait for move and destory object
            yield return new WaitForSeconds(0.5f);
            Destroy(bubble1.gameObject);

            // With toCollect 20, the twentieth sunk pair ends the game.
            if (collected < toCollect) yield break;

            Debug.Log("end game good");
            canClick = false;
            die(1);
        }
        //If rank is lower
        else
        {
            //Set Bubble to be clicked
            bubble1.canClick = true;
            //And move it
            moveBubble(bubble1);
        }
    }

    /// <summary>
    /// Moves the Bubble to a new target in a straight line
    /// </summary>
    /// <param name="bubble">bubble</param>
    private void moveBubble(Bubble bubble)
    {
        if (gameIsDead) return;

        //Get a random target
        var target = getRandomTarget();
        //Add it to the dictionary
        targets.Add(bubble, target);

        //Calculate the time
        var time = tCalc.calcTime(bubble.transform.position, target);
        // Each finished move chains the next one, so a bubble wanders until its tween is killed or
        // the game ends.
        bubble.transform.DOMove(target, time).SetEase(Ease.Linear).OnComplete(() =>
        {
            targets.Remove(bubble);
            moveBubble(bubble);
        });
    }

    /// <summary>
    /// Calculates a random position in the box spanned by Point Top-Min & Bottom-Max
    /// </summary>
    /// <returns>random vector</returns>
    private Vector3 getRandomTarget()
    {
        var pos = Vector3.zero;
        var flag = false;

        var counter = 0;
        //While we havent found a suitable position
        while (!flag)
        {
            //Try new position
            pos = new Vector3(Random.Range(topMin.position.x, bottomMax.position.x),
                Random.Range(topMin.position.y, bottomMax.position.y), 0f);

            flag = checkTarget(pos);

            counter++;
            // After 1000 misses the last tried position is used even if it is too close, so a
            // crowded screen cannot freeze the frame.
            if (counter > 1000 && !flag) //Emergency break
            {
                flag = true;
                Debug.LogError("Could not find suitable position: " + bubbleCount);
            }
        }

        return pos;
    }

    /// <summary>
    /// Returns wherever the target is somewhere suitable for a new bubble.
    /// </summary>
    /// <param name="target">Target</param>
    /// <returns>true on suitable target</returns>
    private bool checkTarget(Vector3 target)
    {
        // Only reserved destinations are compared, not current positions, so bubbles can still
        // pass through each other.
        foreach (var reserved in targets.Values)
        {
            if (Vector3.Distance(reserved, target) < minimumRange) return false;
        }

        return true;
    }


    private void Update()
    {
        bubbleCount = bubbles.Count;

        // The bar is recomputed every frame from collected over toCollect.
        bar.precentage = ScalingBar.calculatePrecentage(collected, toCollect);
    }
}
