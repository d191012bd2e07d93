/*
 * Runs a three-stage elephant care game: four wash tools in a fixed order, then feeding and
 * drinking in any order. Clicking the highlighted wash icon spawns its tool into objectOnMouse.
 * Clicking the elephant body then starts the coroutine chosen by currentItemIndex, which animates
 * the tool, fills the wash bar, greys that icon and highlights the next. After the fourth tool the
 * wash icons are greyed and the eat and drink icons unlocked, and each eat or drink click flies a
 * copy to the mouth and fills its own bar. canClick is cleared during every animation and restored
 * afterwards, and once both the eat and drink bars are full, StopEatingOrDrinking calls die(1).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Sound;
using EduUtils.Visual;

public class WashElephant : EduUtils.Interface.MainGameScript
{
    /// <summary>
    /// Shared lock that is cleared while any tool, food or drink animation runs, so a second click
    /// cannot start overlapping work.
    /// </summary>
    public bool canClick = true;
    /// <summary>
    /// Stays true until the toothbrush step finishes, and while it is true every eat and drink
    /// click is rejected.
    /// </summary>
    public bool canClickWashItems = true;

    [Header("Sound")]
    public AudioClip goodFX;
    public AudioClip clickFX;
    public AudioClip shampooFX;
    public AudioClip showerFX;
    public AudioClip dryerFX;
    public AudioClip brushFX;
    public AudioClip eatFX;
    public AudioClip drinkFX;

    [Header("Particles")]
    public ParticleSystemCleaner goodEffectPrefab;
    public GameObject bubbleParticles;
    public GameObject sparkleParticles;
    public GameObject steamParticles;

    [Header("Wash")]
    public GameObject[] washItems;
    public GameObject[] washItemPrefabs;
    public GameObject shampooDropPrefab;
    public GameObject waterDropPrefab;
    public Transform washProgressBar;
    public SpriteRenderer wetHeadRenderer;
    public SpriteRenderer wetBodyRenderer;
    public SpriteRenderer[] dirts;
    public SpriteRenderer washBGRenderer;

    [Header("Eat")]
    public GameObject[] eatItems;
    public GameObject[] eatItemPrefabs;
    public Transform eatProgressBar;
    public SpriteRenderer eatBGRenderer;

    [Header("Drink")]
    public GameObject[] drinkItems;
    public GameObject[] drinkItemPrefabs;
    public Transform drinkProgressBar;
    public SpriteRenderer drinkBGRenderer;

    [Header("Elephant")]
    public GameObject elephantBody;
    public Animator elephantAnimator;
    public Color greyColor;
    public Transform washIconPos;
    public Transform eatIconPos;
    public Transform drinkIconPos;
    /// <summary>
    /// These two flags are set true when washing ends, and each goes false again once its own bar
    /// is full.
    /// </summary>
    public bool canClickEatItems = false;
    public bool canClickDrinkItems = false;

    /// <summary>
    /// Index into washItems of the only tool that may be picked next: 0 shampoo, 1 water, 2 dryer,
    /// anything else toothbrush, as branched in ElephantBodyClicked.
    /// </summary>
    int currentItemIndex;

    /// <summary>
    /// The spawned tool, food or drink being carried or animated, and null when nothing is held;
    /// WashItemClicked spawns a new tool only while it is null.
    /// </summary>
    GameObject objectOnMouse;

    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip clickFXClip;
    SoundClip shampooFXClip;
    SoundClip showerFXClip;
    SoundClip dryerFXClip;
    SoundClip brushFXClip;
    SoundClip eatFXClip;
    SoundClip drinkFXClip;

    void Start()
    {
        SoundManager.reset();

        // Each clip is registered once here, and the returned handles are reused by every later
        // Play call.
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        shampooFXClip = sManager.addSound(shampooFX, "SFX");
        showerFXClip = sManager.addSound(showerFX, "SFX");
        dryerFXClip = sManager.addSound(dryerFX, "SFX");
        brushFXClip = sManager.addSound(brushFX, "SFX");
        eatFXClip = sManager.addSound(eatFX, "SFX");
        drinkFXClip = sManager.addSound(drinkFX, "SFX");

        // Each icon group shares one handler, which finds the clicked icon with Array.IndexOf, so
        // each icon array must line up index for index with its prefab array.
        foreach (GameObject item in washItems)
        {
            item.GetOrAddComponent<MouseEventSystem>().MouseEvent += WashItemClicked;
        }
        foreach (GameObject item in eatItems)
        {
            item.GetOrAddComponent<MouseEventSystem>().MouseEvent += EatItemClicked;
        }
        foreach (GameObject item in drinkItems)
        {
            item.GetOrAddComponent<MouseEventSystem>().MouseEvent += DrinkItemClicked;
        }
        elephantBody.GetOrAddComponent<MouseEventSystem>().MouseEvent += ElephantBodyClicked;

        PutQ();
    }

    void ElephantBodyClicked(GameObject target, MouseEventType type)
    {
        // Reacts only while a spawned object is held, so clicking the body with nothing picked
        // does nothing.
        if(objectOnMouse == null){ return; }

        if (type == MouseEventType.DOWN && canClick)
        {
            canClick = false;
            if (objectOnMouse.tag == "wash")
            {
                // Stops the tool tracking the pointer, so that the tweens in the coroutine can
                // move it.
                objectOnMouse.GetComponent<WashItemController>().isFollowingMouse = false;
                // The step is chosen by currentItemIndex, and any value other than 0, 1 or 2 runs
                // the toothbrush step.
                if(currentItemIndex == 0)
                {
                    sManager.Play(clickFXClip);
                    StartCoroutine(DoShampooAnimation());
                }
                else if (currentItemIndex == 1)
                {
                    sManager.Play(clickFXClip);
                    StartCoroutine(DoWateringAnimation());
                }
                else if(currentItemIndex == 2)
                {
                    sManager.Play(clickFXClip);
                    StartCoroutine(DoDryingAnimation());
                }
                else
                {
                    sManager.Play(clickFXClip);
                    StartCoroutine(DoToothBrushAnimation());
                }
            }
        }
    }

    /// <summary>
    /// Grows a bar by widening its x scale, clamped at 1, and resets y and z to 1. With the default
    /// step, a bar starting at 0 fills in four calls: 0.25, 0.5, 0.75, 1.0.
    /// </summary>
    void IncreaseWashProgressbar(Transform proggressBar, float value=0.25f)
    {
        float next = proggressBar.localScale.x + value;
        if (next > 1)
        {
            next = 1;
        }
        proggressBar.localScale = new Vector3(next, 1, 1);
    }

    IEnumerator DoShampooAnimation()
    {
        // The 0.501 s waits let each 0.5 s tween finish before the next step begins.
        objectOnMouse.transform.DOMove(new Vector3(3.35f, 4.95f, 0), 0.5f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.501f);
        objectOnMouse.transform.DORotate(new Vector3(0, 0, -90), 0.5f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.501f);
        // Five drops are spawned 0.21 s apart, and each falls one unit in 0.2 s, then destroys
        // itself.
        for(int index=0; index < 5; index++)
        {
            GameObject shampooDrop = Instantiate(shampooDropPrefab, new Vector3(objectOnMouse.transform.position.x + 0.88f, objectOnMouse.transform.position.y - 0.3f, 0), Quaternion.identity);
            sManager.Play(shampooFXClip);
            shampooDrop.transform.DOMoveY(shampooDrop.transform.position.y - 1f, 0.2f).SetEase(Ease.Linear).OnComplete(() => DestroyDrop(shampooDrop));
            yield return new WaitForSeconds(0.21f);
        }
        Destroy(objectOnMouse);
        objectOnMouse = null;
        IncreaseWashProgressbar(washProgressBar);

        // Greys the finished icon and highlights the next one, here moving from index 0 to 1.
        washItems[currentItemIndex].GetComponent<SpriteRenderer>().color = greyColor;
        currentItemIndex++;
        washItems[currentItemIndex].GetComponent<SpriteRenderer>().color = Color.white;

        // The bubbles stay on through the watering step and are hidden when it ends.
        bubbleParticles.SetActive(true);
        canClick = true;
    }

    IEnumerator DoWateringAnimation()
    {
        objectOnMouse.transform.DOMove(new Vector3(4.17f, 5.46f, 0), 0.5f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.501f);

        // The wet overlays fade in over 2 s while the dirt fades out over 2.5 s; the drying step
        // fades the overlays back out.
        wetHeadRenderer.DOFade(1, 2).SetEase(Ease.Linear);
        wetBodyRenderer.DOFade(1, 2).SetEase(Ease.Linear);
        foreach(SpriteRenderer item in dirts)
        {
            item.DOFade(0, 2.5f).SetEase(Ease.Linear);
        }

        AudibleSound showerSound = sManager.Play(showerFXClip);
        // Spawns 150 drops, each drifting up to 1.5 units sideways while falling 8 units in 0.6 s.
        // A coroutine wait resumes no sooner than the next frame, so the tiny random waits give
        // roughly one drop per frame.
        for (int index = 0; index < 150; index++)
        {
            float xPos = Random.Range(objectOnMouse.transform.position.x - 0.45f, objectOnMouse.transform.position.x + 0.6f);
            GameObject waterDrop = Instantiate(waterDropPrefab, new Vector3(xPos, objectOnMouse.transform.position.y - 0.91f, 0), Quaternion.identity);
            float xPos2 = Random.Range(waterDrop.transform.position.x - 1f * 1.5f, waterDrop.transform.position.x + 1f * 1.5f);
            Vector3 moveTarget = new Vector3(xPos2, waterDrop.transform.position.y - 1f * 8f, 0f);
            waterDrop.transform.DOMove(moveTarget, 0.6f).SetEase(Ease.Linear).OnComplete(() => DestroyDrop(waterDrop));
            yield return new WaitForSeconds(Random.Range(0.001f, 0.003f));
        }
        // The sound stops once the last drop is spawned, while drops still in flight finish and
        // destroy themselves.
        showerSound.Stop();
        Destroy(objectOnMouse);
        objectOnMouse = null;
        IncreaseWashProgressbar(washProgressBar);

        washItems[currentItemIndex].GetComponent<SpriteRenderer>().color = greyColor;
        currentItemIndex++;
        washItems[currentItemIndex].GetComponent<SpriteRenderer>().color = Color.white;

        bubbleParticles.SetActive(false);
        canClick = true;
    }

    IEnumerator DoDryingAnimation()
    {
        objectOnMouse.transform.DOMove(new Vector3(8.31f, 1.86f, 0), 0.5f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.501f);

        wetHeadRenderer.DOFade(0, 6).SetEase(Ease.Linear);
        wetBodyRenderer.DOFade(0, 6).SetEase(Ease.Linear);

        AudibleSound dryerSound = sManager.Play(dryerFXClip);
        // Looping keeps the dryer audible for the whole 6 s pass, until the Stop call below.
        dryerSound.loop = true;

        // Parenting the steam to the dryer makes it follow the tool's up-and-down motion at a
        // fixed offset.
        steamParticles.transform.parent = objectOnMouse.transform;
        steamParticles.transform.localPosition = new Vector3(-0.826f, 0.629f, 0);
        steamParticles.SetActive(true);

        // Six one-second yoyo loops, down 4 units and back, take 6 s, which matches the 6.01 s
        // wait, and an even count ends at the start height.
        objectOnMouse.transform.DOMoveY(objectOnMouse.transform.position.y - 4f, 1f).SetLoops(6, LoopType.Yoyo).SetEase(Ease.Linear);
        yield return new WaitForSeconds(6.01f);
        dryerSound.Stop();
        Destroy(objectOnMouse);
        objectOnMouse = null;
        IncreaseWashProgressbar(washProgressBar);

        washItems[currentItemIndex].GetComponent<SpriteRenderer>().color = greyColor;
        currentItemIndex++;
        washItems[currentItemIndex].GetComponent<SpriteRenderer>().color = Color.white;

        sparkleParticles.SetActive(true);

        // Invoke finds the method by its name string, so renaming StopSparkleParticles would
        // silently stop the sparkles being hidden after 3 s.
        Invoke("StopSparkleParticles", 3f);
        canClick = true;
    }

    void StopSparkleParticles()
    {
        sparkleParticles.SetActive(false);
    }

    IEnumerator DoToothBrushAnimation()
    {
        objectOnMouse.transform.DOMove(new Vector3(3.86f, 0.9f, 0f), 0.5f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.501f);

        AudibleSound brushSound = sManager.Play(brushFXClip);
        brushSound.loop = true;

        // Ten 0.3 s yoyo loops of half a unit sideways give the 3 s of brushing that the wait
        // below covers.
        objectOnMouse.transform.DOMoveX(objectOnMouse.transform.position.x + 0.5f, 0.3f).SetLoops(10, LoopType.Yoyo).SetEase(Ease.Linear);
        yield return new WaitForSeconds(3.01f);
        brushSound.Stop();
        Destroy(objectOnMouse);
        objectOnMouse = null;
        IncreaseWashProgressbar(washProgressBar);

        // No index advance happens here, because this step closes the wash phase instead.
        washItems[currentItemIndex].GetComponent<SpriteRenderer>().color = greyColor;

        // Ends the washing animation that WashItemClicked started when the toothbrush was picked.
        elephantAnimator.Play("idle_elefant", 0);

        washBGRenderer.color = greyColor;
        sManager.Play(goodFXClip);
        Instantiate(goodEffectPrefab, washIconPos.position, Quaternion.identity);

        canClickWashItems = false;
        washBGRenderer.color = greyColor;
        foreach(GameObject item in washItems)
        {
            item.GetComponent<SpriteRenderer>().color = greyColor;
        }

        // Eat and drink are unlocked together, so they can be done in either order.
        canClickEatItems = true;
        eatBGRenderer.color = Color.white;
        foreach (GameObject item in eatItems)
        {
            item.GetComponent<SpriteRenderer>().color = Color.white;
        }
        canClickDrinkItems = true;
        drinkBGRenderer.color = Color.white;
        foreach (GameObject item in drinkItems)
        {
            item.GetComponent<SpriteRenderer>().color = Color.white;
        }

        canClick = true;
    }

    /// <summary>
    /// Skips a drop that is missing or already destroyed, since Unity's null comparison is true for
    /// destroyed objects.
    /// </summary>
    void DestroyDrop(GameObject drop)
    {
        if(drop != null)
        {
            Destroy(drop);
        }
    }

    void WashItemClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && canClick && canClickWashItems)
        {
            // IndexOf returns -1 for a target not in washItems, which never matches
            // currentItemIndex, so such a click falls to the else branch.
            int index = System.Array.IndexOf(washItems, target);
            if (index == currentItemIndex)
            {
                // Clicking the right icon again while a tool is already held does nothing.
                if(objectOnMouse == null)
                {
                    sManager.Play(clickFXClip);
                    // Spawns the prefab at the same index, placed on the icon; ElephantBodyClicked
                    // later reads a WashItemController from it.
                    objectOnMouse = Instantiate(washItemPrefabs[index], target.transform.position, Quaternion.identity);
                    // Picking the toothbrush switches the elephant to its washing animation before
                    // brushing starts.
                    if(index == 3)
                    {
                        elephantAnimator.Play("washing_elefant", 0);
                    }
                }
            }
            else
            {
                Debug.Log("BAD CLICK");
            }
        }
    }

    void EatItemClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && canClick)
        {
            // Food is refused until washing is complete.
            if (canClickWashItems)
            {
                Debug.Log("BAD CLICK");
                return;
            }
            if (!canClickEatItems) { return; }
            // A full bar refuses more food, and the 0.99 threshold allows for float rounding.
            if(eatProgressBar.localScale.x >= 0.99f)
            {
                Debug.Log("BAD CLICK");
                return;
            }
            // canClick stays false through the flight and the 2 s eating animation, until
            // StopEatingOrDrinking restores it.
            canClick = false;
            sManager.Play(clickFXClip);

            int index = System.Array.IndexOf(eatItems, target);
            objectOnMouse = Instantiate(eatItemPrefabs[index], target.transform.position, Quaternion.identity);
            // The food shrinks to a tenth of its size while flying to the mouth in 0.5 s, and the
            // callback runs when the move ends.
            objectOnMouse.transform.DOScale(Vector3.one * 0.1f, 0.5f).SetEase(Ease.Linear);
            objectOnMouse.transform.DOMove(new Vector3(4.52f, 1.22f, 0f), 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                Destroy(objectOnMouse);
                objectOnMouse = null;
                sManager.Play(eatFXClip);
                elephantAnimator.Play("eating_elefant", 0);
                // Each feed adds 0.25, so four feeds fill the bar from empty.
                IncreaseWashProgressbar(eatProgressBar);
                if (eatProgressBar.localScale.x >= 0.99f)
                {
                    sManager.Play(goodFXClip);
                    Instantiate(goodEffectPrefab, eatIconPos.position, Quaternion.identity);
                    canClickEatItems = false;
                    eatBGRenderer.color = greyColor;
                    foreach (GameObject item in eatItems)
                    {
                        item.GetComponent<SpriteRenderer>().color = greyColor;
                    }
                }
                Invoke("StopEatingOrDrinking", 2f);
            });
        }
    }

    /// <summary>
    /// Runs 2 s after each feed or drink through name-based Invoke. When both bars read full it
    /// calls die(1) and leaves canClick false; otherwise it unlocks clicking again.
    /// </summary>
    void StopEatingOrDrinking()
    {
        elephantAnimator.Play("idle_elefant", 0);
        if (eatProgressBar.localScale.x >= 0.99f && drinkProgressBar.localScale.x >= 0.99f)
        {
            Debug.Log("END GAME GOOD");
            die(1);
        }
        else
        {
            canClick = true;
        }
    }

    void DrinkItemClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && canClick)
        {
            if (canClickWashItems)
            {
                Debug.Log("BAD CLICK");
                return;
            }
            if (!canClickDrinkItems) { return; }
            if (drinkProgressBar.localScale.x >= 0.99f)
            {
                Debug.Log("BAD CLICK");
                return;
            }
            canClick = false;
            sManager.Play(clickFXClip);

            int index = System.Array.IndexOf(drinkItems, target);
            objectOnMouse = Instantiate(drinkItemPrefabs[index], target.transform.position, Quaternion.identity);
            objectOnMouse.transform.DOScale(Vector3.one * 0.1f, 0.5f).SetEase(Ease.Linear);
            objectOnMouse.transform.DOMove(new Vector3(4.52f, 1.22f, 0f), 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                Destroy(objectOnMouse);
                objectOnMouse = null;
                sManager.Play(drinkFXClip);
                elephantAnimator.Play("drinking_elefant", 0);
                // Each drink adds 0.34, so three drinks fill the bar from empty: 0.34, 0.68, then
                // 1.02 clamped to 1, which passes the 0.99 check.
                IncreaseWashProgressbar(drinkProgressBar, 0.34f);

                if (drinkProgressBar.localScale.x >= 0.99f)
                {
                    sManager.Play(goodFXClip);
                    Instantiate(goodEffectPrefab, drinkIconPos.position, Quaternion.identity);
                    canClickDrinkItems = false;
                    drinkBGRenderer.color = greyColor;
                    foreach (GameObject item in drinkItems)
                    {
                        item.GetComponent<SpriteRenderer>().color = greyColor;
                    }
                }
                Invoke("StopEatingOrDrinking", 2f);
            });
        }
    }

    /// <summary>
    /// Re-enables clicking, and Start calls it last, after every handler is registered.
    /// </summary>
    void PutQ()
    {
        canClick = true;
    }
}
