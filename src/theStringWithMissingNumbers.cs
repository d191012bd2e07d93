/*
 * Runs rounds of a missing-number game: each round writes consecutive numbers into a row of slots,
 * hides one or two of them, and the player fills the gaps from a number pad. In level 1 one slot
 * (1 or 2) is hidden, and a single pad click is checked against HiddenNumbers. In other levels
 * either slot 1 or 3 is hidden and the same single-click path is used, or both slots are hidden
 * and the player must pick a pad and a frame, in either order, before CheckAnswer compares them.
 * Each wrong answer costs a life, and die(0) is called when none are left. Each solved round
 * raises Asked; when Asked reaches ToAsk, die(1) is called, otherwise DoStart runs again 2 s
 * later. Two coroutines slide the giraffes and pad in or out, and the giraffe one turns CanClick
 * on at its end.
 */
using System.Collections;
using System.Collections.Generic;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;
using DG.Tweening;
using EduUtils.Interface;
using EduUtils.Localization;
using TMPro;

public class theStringWithMissingNumbers : MainGameScript
{
    public LifeHUD lifeHUD;
    public AudioClip goodFX, badFX;
    /// <summary>
    /// Holds the number values (sequence child indices) of this round's hidden slots. The pad value
    /// topIdx is looked up here.
    /// </summary>
    List<int> HiddenNumbers = new List<int>();

    Randomizer numberRandom;
    public GiraffeGameManager main;
    int firstIndex,Index,hiddenGiraffeNumbe;
    LevelSequence thisLevel;
    bool isSett = true;
    Vector3[] giraffeInitPosition, numPadInitPosition;
    bool displayIn, displayOut;
    Randomizer giraffeRandom;
    /// <summary>
    /// topIdx is the value on the selected pad and downIdx is the value behind the selected frame.
    /// CheckAnswer compares the two.
    /// </summary>
    int giraffeIndex,hiddenSlot,topIdx,downIdx,maxHiddenNumbers;
    /// <summary>
    /// Selection flags for the two-gap mode. Whichever is set second triggers CheckAnswer, and both
    /// are cleared after every check.
    /// </summary>
    bool selectedDown, selectedUp;
    /// <summary>
    /// index counts frames solved in the current two-gap round, and the round ends at 2.
    /// </summary>
    int index,targetIndex,padIndex,hiddIndex;
    /// <summary>
    /// Rounds solved so far, compared with ToAsk in DoNextOrClose.
    /// </summary>
    [ReadOnly]public int Asked;
    public int ToAsk;
    public bool CanClick;
    /// <summary>
    /// Both start at 0, so the first highlight call may also reset pad or frame 0 to scale 1, which
    /// has no visible effect.
    /// </summary>
    int lastPadIndex, lastTargetIndex;
    SoundManager sManager;
    SoundClip goodFXClip, badFXClip;
    
    private void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        numberRandom = new Randomizer(main.minIndex, main.maxIndex);
        // Picks the look of each giraffe (child of Giraffe[i]) for every round.
        giraffeRandom = new Randomizer(0, 4);
        
        DoStart();
    }
    
    void DoStart()
    {
        // restart game
        HiddenNumbers.Clear();
        // The level layout is taken from main's current LevelSequence child, so it must be
        // selected before this runs.
        thisLevel = main.LevelSequence.CurrentChild.GetComponent<LevelSequence>();
        // The start value. The foreach below then counts up one per slot; for example, a start of
        // 3 over five slots gives 3, 4, 5, 6, 7.
        firstIndex = numberRandom.getRandom();

        // Level 1 hides exactly one slot. Every other level value goes to the else branch.
        if (main.SelectedlevelIndex == 1)
        {
            foreach (var ns in thisLevel.NumberSequence)
                ns.setCurrentChildIndex(firstIndex++);
            
            // Random.Range with ints excludes the upper bound, so this gives 1 or 2.
            hiddenGiraffeNumbe = Random.Range(1, 3);
            // A zero-duration DOScale hides the number at once. It is scaled back to 1 when the
            // gap is solved.
            thisLevel.NumberSequence[hiddenGiraffeNumbe].CurrentChild.transform.DOScale(0, 0);
            // In the example above, hiding slot 2 stores 5, so only the pad showing 5 counts as
            // correct.
            HiddenNumbers.Add((int)thisLevel.NumberSequence[hiddenGiraffeNumbe].CurrentChildIndex);
            hiddIndex = hiddenGiraffeNumbe;
        }
        else
        {
            foreach (var ns in thisLevel.NumberSequence)
                ns.setCurrentChildIndex(firstIndex++);
            
            // Random.Range(0, 2) gives 0 or 1, so each case has an even chance.
            if (Random.Range(0, 2) == 0)
                maxHiddenNumbers = 1;
            else
                maxHiddenNumbers = 2;

            if (maxHiddenNumbers == 1)
            {
                if (Random.Range(0, 2) == 0)
                    hiddenSlot = 1;
                else
                    hiddenSlot = 3;
                
                thisLevel.NumberSequence[hiddenSlot].CurrentChild.transform.DOScale(0, 0);
                HiddenNumbers.Add((int)thisLevel.NumberSequence[hiddenSlot].CurrentChildIndex);
            }
            else
            {
                thisLevel.NumberSequence[1].CurrentChild.transform.DOScale(0, 0);
                thisLevel.NumberSequence[3].CurrentChild.transform.DOScale(0, 0);
                HiddenNumbers.Add((int)thisLevel.NumberSequence[1].CurrentChildIndex);
                HiddenNumbers.Add((int)thisLevel.NumberSequence[1].CurrentChildIndex);
            }

            // With two hidden numbers hiddenSlot keeps its value from an earlier round, or 0 on the first
            // one.
            hiddIndex = hiddenSlot;

            // Only the hidden frames get a click handler, so in the two-gap mode only slots 1 and
            // 3 can be selected.
            for (int i = 0; i < thisLevel.NumberCadru.Length; i++)
            {
                if (maxHiddenNumbers == 1)
                {
                    if (i == hiddenSlot)
                        thisLevel.NumberCadru[i].GetOrAddComponent<MouseEventSystem>().MouseEvent += HiddenNumberClicked;
                }
                else
                {
                    if (i ==1 || i == 3)
                        thisLevel.NumberCadru[i].GetOrAddComponent<MouseEventSystem>().MouseEvent += HiddenNumberClicked;
                }
            }

            foreach (var mouse in thisLevel.NumPadNumbers)
            {
                mouse.GetComponent<BoxCollider2D>().enabled = true;
            }
        }

        // Handlers added here are released when the MouseEventSystem components are destroyed at
        // the end of a solved round. GetOrAddComponent then gives fresh components next round, so
        // subscriptions do not pile up. Colliders switched off after a wrong or used pad are
        // turned back on here.
        foreach (var mouse in thisLevel.NumPadNumbers)
        {
            mouse.GetOrAddComponent<MouseEventSystem>().MouseEvent += NumPadClicked;
            mouse.GetComponent<BoxCollider2D>().enabled = true;
        }

        // Pad i is set to show value i, so a pad's position and its value are the same number.
        for (int i = 0; i < thisLevel.NumPadNumbers.Length; i++)
        {
            thisLevel.NumPadNumbers[i].transform.GetChild(0).GetComponent<ObjectSequence>().setCurrentChildIndex(i);
        }
        
        // Also resets every head to frame 0 and turns frame colliders back on after CheckAnswer
        // switched them off.
        for (int i = 0; i < thisLevel.Giraffe.Length; i++)
        {
            giraffeIndex = giraffeRandom.getRandom();
            thisLevel.GiraffeHeadSequence[i].setCurrentChildIndex(0);
            thisLevel.NumberCadru[i].GetComponent<BoxCollider2D>().enabled = true;
            thisLevel.Giraffe[i].transform.GetChild(0).GetComponent<ObjectSequence>().setCurrentChildIndex(giraffeIndex);
        }

        // Rest heights are saved only once, on the first round, while the objects are still in
        // place. The out slides return them to these heights, so later rounds reuse them. Only the
        // y part of each Vector3 is filled.
        if (isSett)
        {
            isSett = false;
            giraffeInitPosition = new Vector3[thisLevel.Giraffe.Length];
            for (int i = 0; i < thisLevel.Giraffe.Length; i++)
            {
                giraffeInitPosition[i].y = thisLevel.Giraffe[i].transform.localPosition.y;
            }

            numPadInitPosition = new Vector3[thisLevel.NumPadNumbers.Length];
            for (int i = 0; i < thisLevel.NumPadNumbers.Length; i++)
            {
                numPadInitPosition[i].y = thisLevel.NumPadNumbers[i].transform.localPosition.y;
            }
        }

        // Tells both coroutines to slide objects in. They are set the other way at the end of a
        // solved round.
        displayIn = true;
        displayOut = false;

        StartCoroutine(DisplayGiraffe());
        StartCoroutine(NumPadDisplay());
    }

    void NumPadClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && CanClick)
        {
            padIndex = System.Array.IndexOf(thisLevel.NumPadNumbers, target);
            // Single-gap rounds are checked on the pad click alone. Two-gap rounds fall to the
            // else branch and wait for a frame too.
            if (main.SelectedlevelIndex == 1 || (main.SelectedlevelIndex == 2 && maxHiddenNumbers <= 1))
            {
                topIdx = (int)thisLevel.NumPadNumbers[padIndex].transform.GetChild(0).GetComponent<ObjectSequence>()
                    .CurrentChildIndex;
                // A correct pad fades out, flies to the gap, then jumps back to its start position
                // hidden. It fades back in 0.5 s later, after the gap number has been revealed.
                if (HiddenNumbers.Contains(topIdx))
                {
                    CanClick = false;
                    var xPos = thisLevel.NumPadNumbers[padIndex].transform.localPosition.x;
                    thisLevel.NumPadNumbers[padIndex].GetComponent<SpriteRenderer>().DOFade(0, 1);
                    thisLevel.NumPadNumbers[padIndex].transform.GetChild(0).GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().DOFade(0, 1);
                    // The other pads go back down to their rest height, while the chosen one flies
                    // to the gap.
                    for (int i = 0; i < thisLevel.NumPadNumbers.Length; i++)
                    {
                        if(i == padIndex)
                            continue;
                        thisLevel.NumPadNumbers[i].transform.DOLocalMoveY(numPadInitPosition[i].y, 1);
                    }
                    thisLevel.NumPadNumbers[padIndex].transform.DOMove(thisLevel.NumberCadru[hiddIndex].transform.position, .5f).OnComplete(() =>
                    {
                        // The zero-duration tween snaps the pad back to its rest height before its
                        // x is restored in the callback.
                        thisLevel.NumPadNumbers[padIndex].transform.DOLocalMoveY(numPadInitPosition[padIndex].y, 0).OnComplete(() =>
                        {
                            thisLevel.NumPadNumbers[padIndex].transform.DOLocalMoveX(xPos, 0);
                            thisLevel.NumPadNumbers[padIndex].GetComponent<SpriteRenderer>().DOFade(1, 0).SetDelay(.5f);
                            thisLevel.NumPadNumbers[padIndex].transform.GetChild(0).GetComponent<ObjectSequence>()
                                .CurrentChild.GetComponent<SpriteRenderer>().DOFade(1, 0).SetDelay(.5f);
                            Debug.Log("Good Click");
                            sManager.Play(goodFXClip);
                            // Destroying the event components drops every handler from this round,
                            // so no further clicks are taken while the next round is set up.
                            foreach (var number in thisLevel.NumPadNumbers)  
                                Destroy(number.GetComponent<MouseEventSystem>());

                            foreach (var number in thisLevel.NumberCadru)  
                                Destroy(number.GetComponent<MouseEventSystem>());
                            
                            // Reverses the zero scale applied in DoStart, showing the missing
                            // number in its slot.
                            thisLevel.NumberCadru[hiddIndex].transform.GetChild(0)
                                        .GetComponent<ObjectSequence>().CurrentChild.transform.DOScale(1, 0.3f);
                            
                            displayIn = false;
                            displayOut = true;
                            StartCoroutine(DisplayGiraffe());
                            StartCoroutine(NumPadDisplay());

                            DoNextOrClose();
                        });
                    });
                }
                else
                {
                    // The wrong pad's collider stays off until the next DoStart, so the same
                    // mistake cannot cost a second life this round.
                    thisLevel.NumPadNumbers[padIndex].GetComponent<BoxCollider2D>().enabled = false;
                    Transform wrongPad = thisLevel.NumPadNumbers[padIndex].transform;
                    wrongPad.DOScale(1.1f, 0.1f).OnComplete(() =>
                    {
                        wrongPad.DOScale(1f, 0.1f);
                    });
                    Debug.Log("Bad Click");
                    sManager.Play(badFXClip);
                    // The game ends when the life count returned is 0 or below. Pending Invoke
                    // calls and the slide coroutines are stopped first.
                    if (lifeHUD.decreaseLifes() <= 0)
                    {
                        CanClick = false;
                        CancelInvoke();
                        StopAllCoroutines();
                        Debug.Log("END GAME BAD!");
                        die(0);
                    }
                }
            }
            else
            {
                // Two-gap mode only records and highlights the pad; the check waits until a frame
                // is also selected.
                topIdx = (int)thisLevel.NumPadNumbers[padIndex]
                    .transform.GetChild(0).GetComponent<ObjectSequence>().CurrentChildIndex;

                PadTransform();

                selectedUp = true;
                if (selectedDown)
                    CheckAnswer();
            }
        }
    }

    /// <summary>
    /// Enlarges the chosen pad by 5% and shrinks the previously chosen one back to 1, so only one
    /// pad looks selected.
    /// </summary>
    void PadTransform()
    {
        thisLevel.NumPadNumbers[padIndex].transform.DOScale(1f * 1.05f, 0.1f);
        if (padIndex != lastPadIndex)
            thisLevel.NumPadNumbers[lastPadIndex].transform.DOScale(1f, 0.1f);

        lastPadIndex = padIndex;
    }
    
    /// <summary>
    /// This handler is attached only outside level 1. In a single-gap round the click only
    /// highlights the frame, because answers there are checked on the pad click.
    /// </summary>
    void HiddenNumberClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && CanClick)
        {
            targetIndex = System.Array.IndexOf(thisLevel.NumberCadru, target);
            CadruTransform();
            // Reads the value behind the chosen frame. This is the hidden slot's number, since
            // frames 1 and 3 are the hidden ones in this mode.
            if (main.SelectedlevelIndex == 2 && maxHiddenNumbers >= 2)
            {
                downIdx = (int)thisLevel.NumberCadru[targetIndex].transform.GetChild(0).GetComponent<ObjectSequence>()
                    .CurrentChildIndex;

                selectedDown = true;
                if (selectedUp)
                    CheckAnswer();
            }
        }
    }

    /// <summary>
    /// Same idea as PadTransform for the frames, with a 10% enlargement over 0.2 s.
    /// </summary>
    void CadruTransform()
    {
        thisLevel.NumberCadru[targetIndex].transform.DOScale(1f * 1.1f, 0.2f);
        if(targetIndex!= lastTargetIndex)
            thisLevel.NumberCadru[lastTargetIndex].transform.DOScale(1f, 0.2f);

        lastTargetIndex = targetIndex;
    }

    /// <summary>
    /// Compares the selected pad value with the selected frame value. For example, frame 1 hides 4
    /// and frame 3 hides 6, so pad 4 with frame 1 is correct and pad 4 with frame 3 is wrong.
    /// </summary>
    void CheckAnswer()
    {
        float xPos;
        if (topIdx == downIdx)
        {
            // Counted at once rather than in the tween callback, so the second correct answer ends
            // the round.
            index++;
            CanClick = false;
            xPos = thisLevel.NumPadNumbers[padIndex].transform.localPosition.x;
            thisLevel.NumPadNumbers[padIndex].GetComponent<SpriteRenderer>().DOFade(0, 1);
            thisLevel.NumPadNumbers[padIndex].transform.GetChild(0).GetComponent<ObjectSequence>().CurrentChild
                .GetComponent<SpriteRenderer>().DOFade(0, 1);
            thisLevel.NumPadNumbers[padIndex].transform.DOMove(thisLevel.NumberCadru[targetIndex].transform.position, .5f)
                .OnComplete(() =>
                {
                    thisLevel.NumPadNumbers[padIndex].transform
                        .DOLocalMoveY(numPadInitPosition[padIndex].y, 0)
                        .OnComplete(() =>
                        {
                            thisLevel.NumPadNumbers[padIndex].transform.DOScale(1f, 0.5f);
                            thisLevel.NumberCadru[targetIndex].transform.DOScale(1f, 0.2f);
                            thisLevel.NumPadNumbers[padIndex].transform.DOLocalMoveX(xPos, 0);
                            thisLevel.NumPadNumbers[padIndex].GetComponent<SpriteRenderer>().DOFade(1, 0).SetDelay(.5f);
                            thisLevel.NumPadNumbers[padIndex].transform.GetChild(0).GetComponent<ObjectSequence>().CurrentChild
                                .GetComponent<SpriteRenderer>().DOFade(1, 0).SetDelay(.5f);

                            thisLevel.NumberCadru[targetIndex].transform.GetChild(0)
                                .GetComponent<ObjectSequence>().CurrentChild.transform.DOScale(1, 0.5f);
                            
                            Debug.Log("Good!");
                            sManager.Play(goodFXClip);
                            // The solved frame and the used pad lose their colliders, so neither
                            // can be chosen again this round.
                            thisLevel.NumberCadru[targetIndex].GetComponent<BoxCollider2D>().enabled = false;
                            thisLevel.NumPadNumbers[padIndex].GetComponent<BoxCollider2D>().enabled = false;
                            // Puts the head back to frame 0 in case a wrong answer on this frame
                            // had switched it to frame 1.
                            thisLevel.GiraffeHeadSequence[targetIndex].setCurrentChildIndex(0);
                            selectedDown = false;
                            selectedUp = false;
                            CanClick = true;
                            // Two solved frames mean both gaps are filled. The pads slide back,
                            // handlers are dropped and the next round or the end is triggered.
                            if (index >= 2)
                            {
                                for (int i = 0; i < thisLevel.NumPadNumbers.Length; i++)
                                {
                                    thisLevel.NumPadNumbers[i].transform
                                        .DOLocalMoveY(numPadInitPosition[i].y, 1);
                                }

                                index = 0;
                                CanClick = false;
                                Debug.Log("End");
                                
                                foreach (var number in thisLevel.NumberCadru)  
                                    Destroy(number.GetComponent<MouseEventSystem>());

                                foreach (var number in thisLevel.NumPadNumbers)  
                                    Destroy(number.GetComponent<MouseEventSystem>());
                                
                                displayIn = false;
                                displayOut = true;
                                StartCoroutine(DisplayGiraffe());
                                StartCoroutine(NumPadDisplay());
                                DoNextOrClose();
                            }
                        });
                });
        }
        else
        {
            // A wrong pair shows head frame 1 on that frame's giraffe, and both highlights are
            // undone.
            thisLevel.GiraffeHeadSequence[targetIndex].setCurrentChildIndex(1);
            thisLevel.NumPadNumbers[padIndex].transform.DOScale(1f, 0.5f);
            thisLevel.NumberCadru[targetIndex].transform.DOScale(1f, 0.2f);
            Debug.Log("Bad!");
            // Both selections are cleared, so the player must pick a pad and a frame again.
            selectedUp = false;
            selectedDown = false;
            sManager.Play(badFXClip);
            if (lifeHUD.decreaseLifes() <= 0)
            {
                CanClick = false;
                CancelInvoke();
                StopAllCoroutines();
                Debug.Log("END GAME BAD!");
                die(0);
            }
        }
    }

    /// <summary>
    /// Called once per solved round. For example, with ToAsk 5 the fifth solved round calls die(1).
    /// </summary>
    void DoNextOrClose()
    {
        Asked++;
        if (Asked >= ToAsk)
        {
            CanClick = false;
            Debug.Log("END GAME GOOD!");
            die(1);
        }
        else
        {
            // The 2 s delay gives the out slides time to finish before DoStart rebuilds the row.
            Invoke("DoStart", 2);
        }
    }
    
    /// <summary>
    /// Waits 0.5 s, then starts one giraffe slide every 0.1 s. It slides to y = -0.39 when coming
    /// in, or back to the saved rest height when going out.
    /// </summary>
    IEnumerator DisplayGiraffe()
    {
        yield return new WaitForSeconds(.5f);
        for (int i = 0; i < thisLevel.Giraffe.Length; i++)
        {
            if(displayIn)
                thisLevel.Giraffe[i].transform.DOLocalMoveY(-0.39f, 1).SetEase(Ease.Linear);
            if(displayOut)
                thisLevel.Giraffe[i].transform.DOLocalMoveY(giraffeInitPosition[i].y, 1).SetEase(Ease.Linear);
            yield return new WaitForSeconds(.1f);
        }
        // Runs after the out slide as well, but by then the click components have been destroyed,
        // so clicks do nothing until DoStart adds new ones.
        CanClick = true;
    }
    
    /// <summary>
    /// Same timing as DisplayGiraffe for the pads, sliding in to y = 5.843 with OutBack or back to
    /// rest with InOutBack. This one never touches CanClick.
    /// </summary>
    IEnumerator NumPadDisplay()
    {
        yield return new WaitForSeconds(.5f);
        for (int i = 0; i < thisLevel.NumPadNumbers.Length; i++)
        {
            if(displayIn)
                thisLevel.NumPadNumbers[i].transform.DOLocalMoveY(5.843f, 1).SetEase(Ease.OutBack);
            if(displayOut)
                thisLevel.NumPadNumbers[i].transform.DOLocalMoveY(numPadInitPosition[i].y, 1).SetEase(Ease.InOutBack);
            yield return new WaitForSeconds(.1f);
        }
    }
}
