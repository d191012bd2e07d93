/*
 * Runs a sorting game. Each round, the pieces in waterWoods float in; the player selects one and
 * clicks the sign whose index in sings equals the piece's wood child index, and the truck at that
 * index receives it. A correct sign starts pickUpWood, which moves the piece through both claws
 * into the truck while clicks are blocked. A wrong sign costs a life. A new round starts when no
 * floating piece remains, and the game is won when every truck holds at least three pieces.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Sound;
using TMPro;
using UnityEngine;

public class WoodPickupGame : MainGameScript
{
    public float woodFloatSpeed = 4f;

    [Range(3, 18)]
    public int toCollect = 9;

    public LifeHUD lifeHUD;

    public AudioClip goodFX, badFX, clickFX;

    public MultiDimensionalGameObjectArray[] spawnPoints;

    public FloatingWood[] waterWoods;
    public Transform[] endPoints;

    public FloatingWood waterWoodPrefab;

    public SpriteRenderer[] sings;

    public WoodTruck[] trucks;

    public WoodClaw claw;

    public WoodClaw smallClaw;

    public ObjectSequence smallWoodPrefab;

    public int collected;

    private FloatingWood selectedWood;
    private bool canClick = true;
    /// <summary>
    /// Read by pickUpWood after its waits. Blocking clicks meanwhile keeps it from changing. Set to
    /// -1 once that truck fills.
    /// </summary>
    private int selectedSignIndex = -1;

    /// <summary>
    /// Signs already clicked wrongly, ignored so they cannot cost more lives. Cleared on a correct
    /// sign or a full truck.
    /// </summary>
    private List<SpriteRenderer> alreadyClicked;

    private SoundManager sManager;

    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip clickFXClip;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();

        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");

        foreach (var sr in sings)
            sr.gameObject.AddComponent<SpriteMouseEvent>().MouseEvent += SignClick;

        foreach (var wood in waterWoods)
            wood.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += DoWoodClick;

        PutQ();
    }

    /// <summary>
    /// Entry i of waterWoods uses spawnPoints[i], so the two arrays must line up. Pieces are
    /// unparented first because pickUpWood parents them to the claw. Integer Random.Range excludes
    /// its upper bound, so any spawn point or wood child can be drawn. Spawn point 0 gets water
    /// variant 0 and every other point gets variant 1. Each piece drifts 17.5 units right over
    /// woodFloatSpeed seconds, and clicks open when the drift ends.
    /// </summary>
    void PutQ()
    {
        canClick = false;
        alreadyClicked = new List<SpriteRenderer>();
        int chance;
        for (int i = 0; i < waterWoods.Length; i++)
        {
            waterWoods[i].transform.parent = null;
            waterWoods[i].gameObject.SetActive(true);
            waterWoods[i].water.gameObject.SetActive(true);
            chance = Random.Range(0, spawnPoints[i].elements.Length);
            waterWoods[i].transform.position = spawnPoints[i][chance].transform.position;

            if (chance == 0)
                waterWoods[i].water.setCurrentChildIndex(0);
            else
                waterWoods[i].water.setCurrentChildIndex(1);

            waterWoods[i].wood.setCurrentChildIndex(Random.Range(0, waterWoods[i].wood.children.Length));

            // Undoes the sorting that pickUpWood changes when the piece is lifted.
            waterWoods[i].wood.CurrentChild.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground1";
            waterWoods[i].wood.CurrentChild.GetComponent<SpriteRenderer>().sortingOrder = 0;

            waterWoods[i].ResetHighlight();
            waterWoods[i].transform.DOMoveX(waterWoods[i].transform.position.x + 17.5f, woodFloatSpeed).SetEase(Ease.Linear);
        }

        Invoke("StartRound", woodFloatSpeed);
    }

    void StartRound()
    {
        canClick = true;
    }

    void SignClick(SpriteRenderer target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && canClick && selectedWood != null && !alreadyClicked.Contains(target))
        {
            int index = System.Array.IndexOf(sings, target);

            // A truck is full at six. A piece chosen for a full truck is discarded instead of
            // counting as a mistake.
            if (trucks[index].woodCount < 6)
            {
                // The wood child index doubles as the sign and truck index, so sings, trucks and
                // the wood children must share one order.
                if (selectedWood.wood.CurrentChildIndex == index)
                {
                    alreadyClicked = new List<SpriteRenderer>();
                    selectedSignIndex = index;
                    canClick = false;
                    sManager.Play(goodFXClip);
                    StartCoroutine(pickUpWood(selectedWood));
                }
                else
                {
                    Debug.Log("bad click!");
                    sManager.Play(badFXClip);

                    if (lifeHUD.decreaseLifes() <= 0)
                    {
                        canClick = false;
                        CancelInvoke();
                        StopAllCoroutines();
                        Debug.Log("END GAME BAD");
                        die(0);
                    }
                    else
                    {
                        alreadyClicked.Add(target);
                    }
                }
            }
            else
            {
                alreadyClicked = new List<SpriteRenderer>();
                selectedWood.ResetHighlight();
                // An inactive piece counts as used, so a round can end when none remain.
                selectedWood.gameObject.SetActive(false);
                selectedWood = null;
                Debug.Log("Truck already full!");
                CheckIfGameOrRounOver();
            }
        }
    }

    bool hasPlaces(WoodTruck woodTruck)
    {
        return woodTruck.woodCount < 6;
    }

    /// <summary>
    /// Selecting a piece clears every other highlight. Clicking the selected piece again deselects
    /// it.
    /// </summary>
    void DoWoodClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN)
        {
            if (canClick)
            {
                var wood = target.GetComponent<FloatingWood>();
                sManager.Play(clickFXClip);
                if (selectedWood == null)
                {
                    foreach (var w in waterWoods)
                        w.ResetHighlight();
                    selectedWood = wood;
                    selectedWood.highlighted = true;
                }
                else
                {
                    if (selectedWood == wood)
                    {
                        selectedWood.ResetHighlight();
                        selectedWood = null;
                    }
                    else
                    {
                        foreach (var w in waterWoods)
                            w.ResetHighlight();
                        selectedWood = wood;
                        selectedWood.highlighted = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs in 0.5 second steps, about 2.5 seconds in all. The claw drops from its home height onto
    /// the piece and rises with it, a small copy rides the small claw to the truck slot, and then
    /// clicks reopen. The slot is read before woodCount is raised, so a truck's first piece goes to
    /// slot 0.
    /// </summary>
    IEnumerator pickUpWood(FloatingWood target)
    {
        var endPos = claw.startPosition;
        endPos.x = target.transform.position.x;

        claw.transform.position = endPos;

        claw.transform.DOMove(target.transform.position, 0.5f).SetEase(Ease.Linear);
        claw.animator.Play("ClawOpen");
        yield return new WaitForSeconds(0.5f);

        // Parenting makes the piece follow the claw back up.
        target.transform.parent = claw.transform;
        target.water.gameObject.SetActive(false);
        target.highlighted = false;
        selectedWood = null;


        target.wood.CurrentChild.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground4";
        target.wood.CurrentChild.GetComponent<SpriteRenderer>().sortingOrder = -4;
        claw.animator.Play("ClawClose");

        yield return new WaitForSeconds(0.5f);

        claw.transform.DOMove(claw.startPosition, 0.5f).SetEase(Ease.Linear);


        ObjectSequence smallWood = Instantiate(smallWoodPrefab);
        smallWood.transform.position = smallClaw.transform.position;
        smallWood.transform.parent = smallClaw.transform;

        yield return new WaitForSeconds(0.5f);
        target.gameObject.SetActive(false);

        var sr = trucks[selectedSignIndex].getCurrentWood();
        smallWood.setCurrentChildIndex(target.wood.CurrentChildIndex);
        // The copy takes the slot's sorting so it draws like the truck's own wood.
        smallWood.CurrentChild.GetComponent<SpriteRenderer>().sortingLayerID = sr.sortingLayerID;
        smallWood.CurrentChild.GetComponent<SpriteRenderer>().sortingOrder = sr.sortingOrder;
        smallClaw.transform.DOMove(sr.transform.position, 0.5f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(0.5f);

        smallClaw.animator.Play("ClawOpen");
        smallWood.transform.parent = null;
        smallClaw.transform.DOMove(smallClaw.startPosition, 0.5f).SetEase(Ease.Linear);


        yield return new WaitForSeconds(0.5f);

        canClick = true;
        smallClaw.animator.Play("ClawClose");

        trucks[selectedSignIndex].woodCount++;
        if (trucks[selectedSignIndex].woodCount >= 6)
        {
            selectedSignIndex = -1;

            foreach (var sr2 in sings)
                sr2.color = Color.white;
        }

        CheckIfGameOrRounOver();
    }

    /// <summary>
    /// Win means every truck holds at least three pieces: counts of 3, 6, 4 win, but 6, 6, 2 do
    /// not. Otherwise a new round starts only when every piece in waterWoods is inactive.
    /// </summary>
    void CheckIfGameOrRounOver()
    {
        bool gameOver = true;
        foreach (var truck in trucks)
            if (truck.woodCount < 3)
            {
                gameOver = false;
                break;
            }

        if (gameOver)
        {
            Debug.Log("end game good");
            canClick = false;
            die(1);
        }
        else
        {
            bool doNewRound = true;

            foreach (var wood in waterWoods)
                if (wood.gameObject.activeSelf)
                {
                    doNewRound = false;
                    break;
                }

            if (doNewRound)
                PutQ();
        }
    }
}
