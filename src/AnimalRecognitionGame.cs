/*
 * Runs a listening game. A forest ambience loops and sonar waves pulse until the player clicks the
 * waves. That click reveals a row of animals, and one of them is the target, whose call can be
 * replayed by clicking CadruSound. Restart gives every slot in Animals a different animal and
 * picks a random target slot. A correct click raises Asked and fades the scene out, and each wrong
 * click costs a life until die(0). DoNext then either starts a new round or ends the game with
 * die(1) once Asked reaches ToAsk.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Events;
using EduUtils.Sound;
using EduUtils.Visual;
using TMPro;
using UnityEngine;

public class AnimalRecognitionGame : MainGameScript
{
    private List<int> usedAnimals = new List<int>();

    public LifeHUD lifeHUD;

    public AudioClip goodFX, badFX, forestFX;
    /// <summary>
    /// Indexed by the child index an ObjectSequence is showing, so the clip order must match the
    /// child order of every entry in Animals.
    /// </summary>
    public AudioClip[] Sounds;

    private Randomizer AnimalRandom, GoodAnimalRandom;

    public GameObject CadruSound;

    /// <summary>
    /// Holds the shown child of each slot. ClickTheAnimal turns a clicked object back into a slot
    /// number through its position here.
    /// </summary>
    private GameObject[] CurrentAnimalSequence;

    private int AnimalIndex;

    /// <summary>
    /// A slot number, not a child index.
    /// </summary>
    private int GoodIndex;

    private SoundManager sManager;

    private SoundClip[] soundsFx;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip forestFXClip;

    private AudibleSound forestSound;
    private AudibleSound animalSound;

    public GameObject WaveTransform;
    public GameObject[] Waves;

    public ObjectSequence[] Animals;

    public float maxWait;

    public bool canClick;

    [ReadOnly]
    public int Asked;

    public int ToAsk;

    private bool isClickable = true;

    /// <summary>
    /// While true, Update restarts the forest loop whenever it ends. It is cleared once the waves
    /// are clicked.
    /// </summary>
    private bool isPlay =true;

    public float Yvalue;

    public ParticleSystemCleaner gooEffect;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        soundsFx = new SoundClip[Sounds.Length];
        for (int i = 0; i < Sounds.Length; i++)
        {
            soundsFx[i] = sManager.addSound(Sounds[i], "SFX");
        }
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        forestFXClip = sManager.addSound(forestFX, "SFX");

        forestSound = null;
        animalSound = null;

        // GoodAnimalRandom picks the target slot and AnimalRandom picks child indexes, so each
        // slot's ObjectSequence needs a child for every value AnimalRandom can return.
        GoodAnimalRandom = new Randomizer(0, Animals.Length - 1, true);
        AnimalRandom = new Randomizer(0, 6, true);
        CadruSound.GetOrAddComponent<MouseEventSystem>().MouseEvent += ClickToHearTheSound;
        WaveTransform.GetOrAddComponent<MouseEventSystem>().MouseEvent += ClickToDisplayMain;
        Restart();
    }

    /// <summary>
    /// isClickable lets the reveal happen once per round. StopAllCoroutines ends the endless
    /// SonarWavesDisplay loop, and EraseWaves fades the waves half a second later.
    /// </summary>
    private void ClickToDisplayMain(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.DOWN && isClickable == true)
        {
            isClickable = false;
            isPlay = false;
            if(forestSound!=null)
            forestSound.Stop();
            DisplayAnimals();
            StopAllCoroutines();
            Invoke("EraseWaves", 0.5f);
            DOTween.Restart("mainMove");
        }
    }

    void ClickToHearTheSound(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.DOWN)
        {
            // A call that is still playing is not started again, so repeated clicks do not stack
            // copies.
            if (canClick && !sManager.IsPlaying(soundsFx[Animals[GoodIndex].CurrentChildIndex]))
            {
                CadruSound.transform.GetChild(1).GetComponent<Animator>().enabled = true;
                CadruSound.transform.GetChild(2).GetComponent<Animator>().enabled = true;
                animalSound = sManager.Play(soundsFx[Animals[GoodIndex].CurrentChildIndex]);
            }
        }        
    }
    /// <summary>
    /// Each frame, the animators on children 1 and 2 of CadruSound are switched off once the target
    /// call has ended, which stops the animation a click started.
    /// </summary>
    private void Update()
    {
        if (!sManager.IsPlaying(soundsFx[Animals[GoodIndex].CurrentChildIndex]))
        {
            CadruSound.transform.GetChild(1).GetComponent<Animator>().enabled = false;
            CadruSound.transform.GetChild(2).GetComponent<Animator>().enabled = false;
        }

        // Playing again whenever the clip is silent turns a single clip into a loop.
        if ((!sManager.IsPlaying(forestFXClip))&&(isPlay == true))
        {
            forestFXClip.RelativeVolume = 0.1f;
            forestSound = sManager.Play(forestFXClip);
        }
    }
    public void DoCadruSound()
    {
        if (!sManager.IsPlaying(soundsFx[Animals[GoodIndex].CurrentChildIndex]))
        {
            CadruSound.transform.GetChild(1).GetComponent<Animator>().enabled = true;
            CadruSound.transform.GetChild(2).GetComponent<Animator>().enabled = true;
            animalSound = sManager.Play(soundsFx[Animals[GoodIndex].CurrentChildIndex]);
        }
    }


    /// <summary>
    /// The draw loop needs at least as many distinct values from AnimalRandom as there are slots,
    /// or it never ends. For example, with three slots the draws 4, 4, 1, 6 reject the second 4, so
    /// the slots show children 4, 1 and 6.
    /// </summary>
    void Restart()
    {
        isPlay = true;

        usedAnimals.Clear();

        GoodIndex = GoodAnimalRandom.getRandom();
        CurrentAnimalSequence = new GameObject[Animals.Length];
        for (int i = 0; i < Animals.Length; i++)
        {
            do
            {
                AnimalIndex = AnimalRandom.getRandom();
            } while (usedAnimals.Contains(AnimalIndex));

            usedAnimals.Add(AnimalIndex);

            Animals[i].setCurrentChildIndex(AnimalIndex);
            CurrentAnimalSequence[i] = Animals[i].CurrentChild.gameObject;
        }

        foreach (var cap in CurrentAnimalSequence)
        {
            cap.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += ClickTheAnimal;
        }
        isClickable = true;
        StartCoroutine(SonarWavesDisplay());
    }

    void ClickTheAnimal(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && canClick)
        {
            // IndexOf gives -1 for an object that is not shown. That never equals GoodIndex, so
            // such a click falls into the wrong-answer branch.
            int index = System.Array.IndexOf(CurrentAnimalSequence, target);
            if (index == GoodIndex)
            {
                sManager.Play(goodFXClip);
                canClick = false;


                Vector3 PosForParticle = new Vector3(target.transform.position.x, target.transform.position.y + Yvalue);
                Instantiate(gooEffect, PosForParticle, Quaternion.identity);

                Debug.Log("Good Click");

                forestSound = null;

                if(animalSound != null)
                    animalSound.Stop();
                animalSound = null;

                Asked++;



                // Removing every listener blocks clicks during the outro. The wrong animals fade
                // over one second, and the right one waits 1.5 seconds before fading.
                for (int i = 0; i < Animals.Length; i++)
                {
                    Destroy(CurrentAnimalSequence[i].GetComponent<MouseEventSystem>());
                    if (i != index)
                    {
                        Animals[i].CurrentChild.GetComponent<SpriteRenderer>().DOFade(0, 1);
                    }
                }
                    
                Animals[index].CurrentChild.GetComponent<SpriteRenderer>().DOFade(0, 1).SetDelay(1.5f);
                // Restarts the tween with that id and sets its delay to 1.5 seconds, so the move
                // out lines up with the last fade.
                DOTween.Restart("mainMoveOut", true, 1.5f);
            }
            else
            {
                sManager.Play(badFXClip);
                // Only the chosen animal loses its listener, so the same wrong animal cannot cost
                // a second life.
                Destroy(CurrentAnimalSequence[index].GetComponent<MouseEventSystem>());
                Debug.Log("Bad Click");

                if (lifeHUD.decreaseLifes() <= 0)
                {
                    canClick = false;
                    isClickable = false;
                    Debug.Log("END GAME BAD!");
                    die(0);
                }
            }

        }
    }

    /// <summary>
    /// Fades the waves in 0.3 seconds apart. At the last wave it starts a new copy of itself with a
    /// one second delay, then fades every wave out 0.2 seconds apart. For example, with three waves
    /// the fade-ins come at 0.5, 0.8 and 1.1 seconds, the fade-outs at 1.1, 1.3 and 1.5, and the
    /// next pulse at 2.1.
    /// </summary>
    IEnumerator SonarWavesDisplay(float delay=0.5f)
    {
        yield return new WaitForSeconds(delay);
        for (var i = 0; i < Waves.Length; i++)
        {
            Waves[i].GetComponent<SpriteRenderer>().DOFade(1, 0.4f);

            if (i >= Waves.Length-1)
            {
                delay = 1;
                StartCoroutine(SonarWavesDisplay(delay));
                for(var j = 0; j < Waves.Length; j++)
                {
                    Waves[j].GetComponent<SpriteRenderer>().DOFade(0, 0.4f);
                    yield return new WaitForSeconds(0.2f);
                }
            }

            yield return new WaitForSeconds(0.3f);
        }
    }
    public void EraseWaves()
    {
        foreach (var sd in Waves)
        {
            sd.GetComponent<SpriteRenderer>().DOFade(0, 0.2f);
        }
    }

    /// <summary>
    /// With ToAsk 5, the fifth correct answer ends the game, and each earlier one starts a new
    /// round.
    /// </summary>
    public void DoNext()
    {
        if(Asked >= ToAsk)
        {
            Debug.Log("END GAME GOOD!");
            canClick = false;
            isClickable = false;
            die(1);
        }
        else
        {
            Restart();
        }
    }
    public void DisplayAnimals()
    {
        for (int i =0;i<Animals.Length;i++)
         Animals[i].CurrentChild.GetComponent<SpriteRenderer>().DOFade(1, 1);
        Debug.Log("Animalul corect este : " + Animals[GoodIndex].CurrentChild.name);
        canClick = true;
    }

}
