/*
 * Runs rounds of a counting game on the cords under mainLevel's current child. DoStart lights a
 * random number of cords, picks how many more to add while avoiding earlier pairs, and plays the
 * spoken total. The player toggles unlit cords with CordWasClicked and presses the check button.
 * CheckResult compares the lit count with the total and checks whether the additions follow the
 * lit run. A round that reaches the total ends in CheckAnswer, which either finishes with die(1)
 * or goes through RessetCords into a new DoStart; wrong answers cost lives through lifeHUD.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;
using Randomizer = EduUtils.GameUtil.Randomizer;

public class CordsGameScript : MainGameScript
{
    [Header("Interface")] public LifeHUD lifeHUD;

    [Header("Audio")] public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;
    public AudioClip[] voices;

    [Header("Objects")] public Transform point;
    public Transform thisTransform;
    public GameObject ReloadBtn;
    public CordsGameManager manager;
    public ParticleSystemCleaner spufFX;
    public GameObject Lava;
    public GameObject CheckBtn;

    /// <summary>
    /// Indices of lit cords: the first maxCordsIndex children plus those the player selected.
    /// </summary>
    List<int> ActivedCords = new List<int>();
    private Randomizer maxCordsActiveIndexRnd;
    private int maxCordsIndex;
    private int assemblyIndex;
    private GameObject[] UncheckedObjects;
    /// <summary>
    /// Every (lit, added) pair asked so far; DoStart redraws until its pair is not in here. Pereche
    /// is a struct, so Contains compares both fields by value.
    /// </summary>
    List<Pereche> usedNumbers = new List<Pereche>();
    private Randomizer assemblyIndexRnd;
    List<GameObject> SelectedCords = new List<GameObject>();
    /// <summary>
    /// Slots of the player's selected cords in click order, read by CordsHasAligned and the fade
    /// loops in CheckResult.
    /// </summary>
    List<int> CordsIsSorted = new List<int>();
    public bool Aligned = true;
    /// <summary>
    /// Lit cord count: starts at maxCordsIndex, goes up by 1 per selection and down by 1 per
    /// deselection; an answer only passes when it equals totalCords.
    /// </summary>
    public int revaluedIndex;
    Vector3 lavaInitPosition;

    /// <summary>
    /// Local positions of the selected cords, in the same order as SelectedCords, so RessetCords
    /// can put moved cords back.
    /// </summary>
    List<Vector3> rellPositions = new List<Vector3>();
    /// <summary>
    /// Starts false and gates CheckResult and Relisten; DoActive is what sets it true.
    /// </summary>
    public bool canClick = false;
    [ReadOnly] public int asked;

    public Sprite[] CordSprite;


    /// <summary>
    /// Target sum maxCordsIndex + assemblyIndex, also used as the index into voicesFXClips, so
    /// voices needs an entry for every reachable total; e.g. 4 + 1 plays voicesFXClips[5].
    /// </summary>
    private int totalCords;

    public int toAsk;
    private bool canSelect = true;

    /// <summary>
    /// Slot of the last pre-lit cord; selections must continue right after it, e.g. 3 lit cords
    /// give 2, so slots 3, 4 and on are expected.
    /// </summary>
    private int maxValue;

    private int k;

    private SoundManager sManager;

    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip clickFXClip;
    private SoundClip[] voicesFXClips;

    private int targetIndex;

    public struct Pereche
    {
        public int x, y;
    }

    private void Start()
    {
        //Kill all sounds
        SoundManager.reset();

        //SoundManager
        sManager = SoundManager.getInstance();

        //Spoken Text
        voicesFXClips = new SoundClip[voices.Length];
        // Clips are added in the order of voices, so voicesFXClips[n] is the spoken clip for total
        // n.
        for (var i = 0; i < voicesFXClips.Length; i++)
        {
            voicesFXClips[i] = sManager.addSound(voices[i], "SFX");
        }

        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");

        // Pre-lit counts are bounded below by the manager's minValue and above by two less than
        // the level's cord count.
        maxCordsActiveIndexRnd = new Randomizer(manager.minValue, manager.mainLevel.CurrentChild.transform.childCount-2, true);

        CheckBtn.GetOrAddComponent<MouseEventSystem>().MouseEvent += CheckResult;

        ReloadBtn.GetOrAddComponent<MouseEventSystem>().MouseEvent += Relisten;

        // Saved so CheckAnswer can put the lava back after each good round.
        lavaInitPosition = Lava.transform.position;
        assemblyIndexRnd = new Randomizer(1, 2, true);
        DoStart();
    }

    private void Relisten(GameObject target, MouseEventType type)
    {
        if (type != MouseEventType.MOUSE_CLICK) return;

        if (!canClick) return;

        // Ignores the click while the clip is still playing, so replays never overlap.
        if (sManager.IsPlaying(voicesFXClips[totalCords])) return;
        sManager.Play(voicesFXClips[totalCords]);
    }

    private void DoStart()
    {
        ActivedCords.Clear();

        UncheckedObjects = new GameObject[manager.mainLevel.CurrentChild.transform.childCount];

        for (var i = 0; i < UncheckedObjects.Length; i++)
        {
            UncheckedObjects[i] = manager.mainLevel.CurrentChild.transform.GetChild(i).gameObject;
        }

        Pereche pereche1 = new Pereche();
        // Redraws both numbers until the pair is new. DoLevel_1 only sets assemblyIndex for lit
        // counts 1 to 4; for any other count the previous value stays.
        do
        {
            maxCordsIndex = maxCordsActiveIndexRnd.getRandom(false);

            if (manager.mainLevel.CurrentChildIndex == 0)
            {
                DoLevel_1();
            }
            else
            {
                DoLevel_2();
            }

            totalCords = maxCordsIndex + assemblyIndex;

            pereche1.x = maxCordsIndex;
            pereche1.y = assemblyIndex;
        } while (usedNumbers.Contains(pereche1));

        usedNumbers.Add(pereche1);

        revaluedIndex = maxCordsIndex;

        // These cords fade in and count as lit; the loop below gives them no click handler, so the
        // player cannot toggle them.
        for (var i = 0; i < maxCordsIndex; i++)
        {
            manager.mainLevel.CurrentChild.transform.GetChild(i).gameObject.GetComponent<SpriteRenderer>()
                .DOFade(1f, 0.5f);
            ActivedCords.Add(i);
        }

        // Integer Random.Range excludes the maximum, so this is 0 or 1 and picks one of the first
        // two sprites for every cord this round.
        var randomCord = Random.Range(0, 2);

        for (var i = 0; i < UncheckedObjects.Length; i++)
        {
            UncheckedObjects[i] = manager.mainLevel.CurrentChild.transform.GetChild(i).gameObject;
            UncheckedObjects[i].GetComponent<SpriteRenderer>().sprite = CordSprite[randomCord];
            UncheckedObjects[i].GetComponent<BoxCollider2D>().enabled = true;
            if (!ActivedCords.Contains(i))
            {
                // CheckAnswer destroys these components after each good round, so a later round
                // does not subscribe on the same component again.
                UncheckedObjects[i].GetOrAddComponent<MouseEventSystem>().MouseEvent += CordWasClicked;
            }
        }

        // E.g. 3 lit cords give ActivedCords {0, 1, 2} and maxValue 2.
        maxValue = ActivedCords.Last();

        sManager.Play(voicesFXClips[totalCords]);
        DOTween.Restart("LEVEL");
    }

    private void DoLevel_2()
    {
        // Cases 6 to 9 keep the total at most 10: e.g. 7 uses Random.Range(1, 4), adding 1 to 3
        // for totals 8 to 10. Other counts add 1 to 5.
        switch (maxCordsIndex)
        {
            case 9:
                assemblyIndex = 1;

                Debug.Log(maxCordsIndex + " + " + assemblyIndex);
                break;
            case 8:
                GetCords(1, 3);

                break;
            case 7:
                GetCords(1, 4);
                break;
            case 6:
                GetCords(1, 5);
                break;
            default:
                assemblyIndex = Random.Range(1, 6);
                Debug.Log(maxCordsIndex + " + " + assemblyIndex);
                break;
        }
    }

    private void GetCords(int min, int max)
    {
        // Integer Random.Range excludes max, so GetCords(1, 3) gives 1 or 2.
        assemblyIndex = Random.Range(min, max);
        Debug.Log(maxCordsIndex + " + " + assemblyIndex);
    }

    private void DoLevel_1()
    {
        // Count 4 fixes the addition to 1, for a total of 5; counts 1 to 3 draw from
        // assemblyIndexRnd.
        switch (maxCordsIndex)
        {
            case 1:
            case 2:
            case 3:
                assemblyIndex = assemblyIndexRnd.getRandom(false);
                Debug.Log(maxCordsIndex + " + " + assemblyIndex);
                break;
            case 4:
                assemblyIndex = 1;
                Debug.Log(maxCordsIndex + " + " + assemblyIndex);
                break;
        }
    }

    private void CordWasClicked(GameObject target, MouseEventType type)
    {
        if (type != MouseEventType.MOUSE_CLICK) return;

        if (!canSelect) return;

        targetIndex = System.Array.IndexOf(UncheckedObjects, target);

        canSelect = false;
        // A cord at alpha exactly 1 is lit and gets deselected; any other alpha, such as the 0.4
        // set on deselect, counts as unlit and gets selected.
        if (UncheckedObjects[targetIndex].GetComponent<SpriteRenderer>().color.a != 1)
        {
            sManager.Play(clickFXClip);

            // Re-enables the check button, which DoBadAnswer and the empty-selection branch of
            // CheckResult switch off.
            CheckBtn.GetComponent<BoxCollider2D>().enabled = true;

            rellPositions.Add(UncheckedObjects[targetIndex].transform.localPosition);
            revaluedIndex += 1;
            ActivedCords.Add(targetIndex);

            UncheckedObjects[targetIndex].GetComponent<SpriteRenderer>().DOFade(1f, 0.5f)
                .OnComplete(() => { canSelect = true; });

            SelectedCords.Add(UncheckedObjects[targetIndex]);

            CordsIsSorted.Add(targetIndex);
        }
        else
        {
            // Undoes each list entry made on selection and fades the cord back to 0.4, the unlit
            // look.
            revaluedIndex -= 1;

            k = 0;

            SelectedCords.Remove(UncheckedObjects[targetIndex].gameObject);

            rellPositions.Remove(UncheckedObjects[targetIndex].transform.localPosition);

            ActivedCords.Remove(targetIndex);

            CordsIsSorted.Remove(targetIndex);

            UncheckedObjects[targetIndex].GetComponent<SpriteRenderer>().DOFade(0.4f, 0.5f)
                .OnComplete(() => { canSelect = true; });
            UncheckedObjects[targetIndex].GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    /// <summary>
    /// Checks that the selected slots are exactly maxValue+1 up to maxValue+count, in any order.
    /// E.g. maxValue 2 with selections {4, 3} finds 3 and 4 and stays aligned; {3, 5} misses 4 and
    /// sets Aligned false. With nothing selected it stays true.
    /// </summary>
    void CordsHasAligned()
    {
        Aligned = true;

        k = maxValue;

        for (var i = 0; i < CordsIsSorted.Count; i++)
        {
            if (!CordsIsSorted.Contains(k + 1))
            {
                Aligned = false;
                return;
            }

            k += 1;
        }
    }

    private void CheckResult(GameObject target, MouseEventType type)
    {
        if (type != MouseEventType.MOUSE_CLICK) return;

        if (!canClick) return;

        sManager.Play(clickFXClip);

        CordsHasAligned();

        if (Aligned && CordsIsSorted.Count != 0 && revaluedIndex == totalCords)
        {
            for (var i = 0; i < UncheckedObjects.Length; i++)
            {
                UncheckedObjects[i].GetComponent<BoxCollider2D>().enabled = false;
            }

            canClick = false;
            canSelect = false;

            // totalCords is an int, so the division already floors; e.g. 7 gives slot 3.
            var midIndex = Mathf.FloorToInt(totalCords / 2);

            point.transform.position = UncheckedObjects[midIndex].transform.localPosition;
            // Parenting thisTransform to point makes the later DOLocalMoveX on point carry it
            // along.
            thisTransform.transform.parent = point.transform;

            // Fades out and disables every cord after the pre-lit run that was not selected.
            for (var i = (maxValue + 1); i < UncheckedObjects.Length; i++)
            {
                if (!CordsIsSorted.Contains(i))
                {
                    UncheckedObjects[i].gameObject.GetComponent<SpriteRenderer>().DOFade(0f, 0.5f);
                    UncheckedObjects[i].GetComponent<BoxCollider2D>().enabled = false;
                }
            }

            // After point moves, the lava drops to the origin after a 1 s delay and spawns spufFX,
            // while CheckAnswer is invoked by name 1 s after the move, so renaming CheckAnswer
            // breaks this call.
            point.transform.DOLocalMoveX(0f, 1f).SetDelay(0.5f).OnComplete(() =>
            {
                Lava.transform.DOMove((Vector3.zero), 0.2f).SetDelay(1).OnComplete(() =>
                {
                    Instantiate(spufFX, Vector3.zero, Quaternion.identity);
                });
                Invoke("CheckAnswer", 1f);
            });
        }
        else if (!Aligned && revaluedIndex == totalCords)
        {
            canClick = false;
            canSelect = false;

            var midIndex = Mathf.FloorToInt(totalCords / 2);

            point.transform.position = UncheckedObjects[midIndex].transform.localPosition;

            thisTransform.transform.parent = point.transform;

            for (var i = (maxValue + 1); i < UncheckedObjects.Length; i++)
            {
                if (!CordsIsSorted.Contains(i))
                {
                    UncheckedObjects[i].gameObject.GetComponent<SpriteRenderer>().DOFade(0f, 0.5f);

                    UncheckedObjects[i].GetComponent<BoxCollider2D>().enabled = false;
                }
            }

            for (var i = 0; i < SelectedCords.Count; i++)
            {
                var v = new Vector3(UncheckedObjects[maxValue + 1].transform.position.x,
                    UncheckedObjects[maxValue + 1].transform.position.y);
                SelectedCords[i].transform.DOMove(v, 1f);
                maxValue += 1;
            }

            point.transform.DOLocalMoveX(0f, 1f).SetDelay(1.2f).OnComplete(() =>
            {
                canSelect = false;
                Lava.transform.DOMove((Vector3.zero), 0.2f).SetDelay(1).OnComplete(() =>
                {
                    Instantiate(spufFX, Vector3.zero, Quaternion.identity);
                });

                Invoke("CheckAnswer", 1f);
            });
        }
        else if (CordsIsSorted.Count == 0)
        {
            Debug.Log("Bad!");
            sManager.Play(badFXClip);
            target.GetComponent<BoxCollider2D>().enabled = false;
            if (lifeHUD.decreaseLifes() <= 0)
            {
                canSelect = false;
                canClick = false;

                Debug.Log("END GAME BAD!");

                die(0);
            }
        }
        else
        {
            DoBadAnswer();
        }
    }

    /// <summary>
    /// Fades the selected cords back to 0.4 so they read as unlit, costs a life and clears the
    /// selection lists; revaluedIndex returns to maxCordsIndex so the player can retry the same
    /// round.
    /// </summary>
    private void DoBadAnswer()
    {
        CheckBtn.GetComponent<BoxCollider2D>().enabled = false;
        for (var i = 0; i < SelectedCords.Count; i++)
        {
            SelectedCords[i].GetComponent<BoxCollider2D>().enabled = true;
            SelectedCords[i].GetComponent<SpriteRenderer>().DOFade(0.4f, 1f);
        }

        Debug.Log("Bad!");
        sManager.Play(badFXClip);

        if (lifeHUD.decreaseLifes() <= 0)
        {
            canClick = false;

            CancelInvoke();
            StopAllCoroutines();

            Debug.Log("END GAME BAD!");

            die(0);
            return;
        }

        ActivedCords.Clear();
        SelectedCords.Clear();
        rellPositions.Clear();
        CordsIsSorted.Clear();

        revaluedIndex = maxCordsIndex;

        k = 0;
    }

    /// <summary>
    /// Puts moved cords back at their stored local positions, fades every cord to 0.4 at once,
    /// clears the lists, detaches thisTransform from point and runs DoStart by name after 0.5 s.
    /// rellPositions and SelectedCords must match in length and order here.
    /// </summary>
    public void RessetCords()
    {
        for (var i = 0; i < rellPositions.Count; i++)
        {
            SelectedCords[i].transform.localPosition = rellPositions[i];
        }

        for (var i = 0; i < UncheckedObjects.Length; i++)
            UncheckedObjects[i].GetComponent<SpriteRenderer>().DOFade(0.4f, 0f);

        SelectedCords.Clear();
        CordsIsSorted.Clear();
        ActivedCords.Clear();
        rellPositions.Clear();

        thisTransform.transform.parent = null;

        Invoke("DoStart", 0.5f);
    }

    /// <summary>
    /// The check branches set canClick and canSelect to false, and nothing else here sets them
    /// back, so each new round waits for this call.
    /// </summary>
    public void DoActive()
    {
        canClick = true;
        canSelect = true;
    }

    void CheckAnswer()
    {
        Debug.Log("Good!");
        sManager.Play(goodFXClip);

        // Counts passed rounds; reaching toAsk ends the game with die(1).
        asked += 1;

        Lava.GetComponent<SpriteRenderer>().DOFade(0, 1f).OnComplete(() =>
        {
            Lava.transform.position = lavaInitPosition;
            Lava.GetComponent<SpriteRenderer>().DOFade(1, 0f);
            for (var i = 0; i < UncheckedObjects.Length; i++)
                Destroy(UncheckedObjects[i].GetComponent<MouseEventSystem>());
            if (asked >= toAsk)
            {
                canClick = false;
                Debug.Log("END GAME GOOD!");
                die(1);
            }
            else
            {
                Aligned = true;
                // Slides the group out to x 20, then RessetCords starts the next round.
                point.transform.DOMoveX(20f, 1f).SetEase(Ease.InOutBack).OnComplete(RessetCords);
            }
        });
    }
}
