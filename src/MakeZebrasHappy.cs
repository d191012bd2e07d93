/*
 * Shows a random set of zebras, some at sequence child 0 and the rest at another child, and the
 * player clicks each zebra not at child 0 to set it there. putQ picks and activates the zebras and
 * hooks ZebraClicked. Clicking a zebra already at child 0 costs a life. Once every active zebra is
 * at child 0, a particle effect is spawned and GoodEffectDone calls die(1) when it finishes.
 */
using System.Collections.Generic;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.ExceptionHandler;
using EduUtils.Interface;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Sound;

public class MakeZebrasHappy : MainGameScript {

    public int zebrasToShow = 12;
    public int goodZebrasAtStart = 3;
    public LifeHUD lifeHUD;

    public AudioClip goodFX, badFX;

    public ParticleSystemCleaner goodEffectPrefab;

    public ObjectSequence[] zebras;
    Randomizer rndZebra;
        
    List<ObjectSequence> activeZebras;
    List<ObjectSequence> alreadyClicked;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;

    public bool canClick = true;
	// Use this for initialization
	void Start () {

        SoundManager.reset();
        sManager = SoundManager.getInstance();

        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");


        rndZebra = new Randomizer(zebras, false);
        alreadyClicked = new List<ObjectSequence>();

        putQ();
	}
	
	void ZebraClicked (ObjectSequence target, MouseEventType type) {

        if (type != MouseEventType.MOUSE_CLICK || canClick == false)
        {
            return;
        }

        if (alreadyClicked.Contains(target))
        {
            return;            
        }

        if (target.CurrentChildIndex > 0)
        {
            sManager.Play(goodFXClip);

            Debug.Log("GOOD CLICK");
            target.setCurrentChildIndex(0);
            // Each zebra is locked after one click, good or bad, so repeat clicks neither score
            // nor cost lives.
            alreadyClicked.Add(target);

            if (EndGame())
            {
                canClick = false;
                Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity).ParticleSystemDone += new ParticleSystemEvent.ParticlySystemDoneDelegate(GoodEffectDone);
            }

        }
        else
        {
            Debug.Log("BAD CLICK, ZEBRA ALREADY SMILING");
            sManager.Play(badFXClip);
            
            {
                if (lifeHUD.decreaseLifes() <= 0)
                {
                    canClick = false;
                    Debug.Log("END GAME BAD");
                    die(0);
                    return;
                }
            }

            alreadyClicked.Add(target);
        }
    }

    void GoodEffectDone(ParticleSystemEvent target)
    {
        Debug.Log("END GAME GOOD");

        die(1);
    }

    bool EndGame()
    {
        bool fin = true;

        foreach (ObjectSequence o in activeZebras)
        {
            if (o.CurrentChildIndex > 0)
            {
                fin = false;
                break;
            }
        }

        return fin;
    }

    void putQ()
    {

        // Caps the count at one below the zebra count; for example, 12 with 10 zebras becomes 9.
        if (zebrasToShow >= zebras.Length)
        {
            zebrasToShow = zebras.Length-1;
        }

        activeZebras = new List<ObjectSequence>();

        for (int i = 0; i < zebrasToShow; i++)
        {
            // The randomizer is reset when it runs out, so one zebra can be picked twice;
            // activeZebras skips the duplicate below.
            if (rndZebra.randomRule.hasNumbersLeft() == false)
            {
                rndZebra.randomRule.Reset();
            }
            int rnd = rndZebra.getRandom(false);

            // The first goodZebrasAtStart picks get child 0 and this field counts down; later
            // picks get a child from 1 to children.Length - 1, because integer Random.Range
            // excludes its top.
            if (goodZebrasAtStart <= 0)
            {
                // random bad zebra
                zebras[rnd].setCurrentChildIndex(Random.Range(1, zebras[rnd].children.Length));
            }
            else
            {
                //this is a good zebra!
                zebras[rnd].setCurrentChildIndex(0);
                goodZebrasAtStart--;
            }

            zebras[rnd].transform.parent.gameObject.SetActive(true);


            zebras[rnd].gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += new GenericMouseEvent<ObjectSequence>.MouseDelegate(ZebraClicked);

            if (activeZebras.Contains(zebras[rnd]) == false)
            {
                activeZebras.Add(zebras[rnd]);
            }
        }

        canClick = true;
    }
}
