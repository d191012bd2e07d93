/*
 * Runs a three-stage wound-care game: wash every wound with the sponge, cream every wound, then
 * bandage every wound. DoStart draws a wound count from maxWoundsActiveRnd, activates that many
 * distinct children of Wound and subscribes WoundHasClicked to each. Cream and bandage can be
 * picked only once the previous stage's counter (index for washing, step for cream) reaches
 * maxWoundsIndex, and WoundHasClicked then animates the selected tool on the clicked wound.
 * canClick gates picking a tool, woundsClick blocks wound clicks while a sponge or cream animation
 * runs, and the last bandage schedules DoEndGame.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using System.Collections.Generic;
using EduUtils.Events;
using DG.Tweening;
using System.Collections;
using System;

public class healTheGiraffe : MainGameScript
{
    public AudioClip washFX;    
    public AudioClip cremeFX;    
    public AudioClip aidFX;       
    public AudioClip clickFX;
    public AudioClip goodFX;

    public ParticleSystemCleaner goodEffectPrefab;


    public GameObject Wound;
    public GameObject Sponge;
    public ObjectSequence CreamSequence;
    public ObjectSequence Bandage;

    private GameObject[] wounds;

    private Randomizer woundRnd;
    private Randomizer maxWoundsActiveRnd;

    /// <summary>
    /// True while a tool may be picked; each tool selection clears it, and the end of the wash and
    /// cream stages sets it again.
    /// </summary>
    public bool canClick = true;

    /// <summary>
    /// Child indexes already activated, so DoStart never picks the same wound twice.
    /// </summary>
    private List<int> UsedWoundIndex = new List<int>();

    private int thisWoundsIndex;
    public int maxWoundsIndex;

    /// <summary>
    /// Cleared during sponge and cream animations so a second wound click cannot start overlapping
    /// tweens; the bandage branch does not touch it.
    /// </summary>
    private bool woundsClick = true;

    private Vector3 spongeInitPosition;
    private Vector3 CreamInitPosition;
    public GameObject CreamCap;
    public bool selected = false;
    private bool CreamSelected = false;
    private bool BandageSelected = false;
    private GameObject dragObj;

    public Texture2D currentMouseTexture;

    private List<GameObject> creamCaps = new List<GameObject>();

    /// <summary>
    /// index counts washed wounds and step counts creamed wounds; both are compared with
    /// maxWoundsIndex to unlock the next tool.
    /// </summary>
    public int index = 0;
    public int step = 0;
    private int bandageIndex = 0;



    /// <summary>
    /// Offset from the clicked wound at which the cream tube stops before tilting.
    /// </summary>
    public float CreamYpos;
    public float CreamXpos;

    /// <summary>
    /// Subtracted from the tube's position to place each new cream blob.
    /// </summary>
    public float CreamCapYValue;
    public float CreamCapXvalue;

    private bool SpongeSelected;

    #region sound
    private SoundManager sManager;
    private SoundClip washFXClip;
    private SoundClip cremeFXClip;
    private SoundClip aidFXClip;
    private SoundClip clickFXClip;
    private SoundClip goodFXClip;
    #endregion
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        washFXClip = sManager.addSound(washFX, "SFX");
        cremeFXClip = sManager.addSound(cremeFX, "SFX");
        aidFXClip = sManager.addSound(aidFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        goodFXClip = sManager.addSound(goodFX, "SFX");

        woundRnd = new Randomizer(0, Wound.transform.childCount - 1, true);
        maxWoundsActiveRnd = new Randomizer(4, 6, true);

        spongeInitPosition = Sponge.transform.position;
        CreamInitPosition = CreamSequence.transform.position;  
        
        
        
        Sponge.GetOrAddComponent<MouseEventSystem>().MouseEvent += SpongeClicked;
        CreamSequence.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += CreamClicked;
        Bandage.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += BandageClicked;

        DoStart();
    }

    void DoStart()
    {
        maxWoundsIndex = maxWoundsActiveRnd.getRandom();
        wounds = new GameObject[maxWoundsIndex];

        for (int i = 0; i < maxWoundsIndex; i++)
        {
            // Retries until woundRnd yields an unused child index, so the Wound object needs at
            // least maxWoundsIndex children reachable by woundRnd or this loop never ends.
            do
            {
                thisWoundsIndex = woundRnd.getRandom();
            } while (UsedWoundIndex.Contains(thisWoundsIndex));
                
            UsedWoundIndex.Add(thisWoundsIndex);

            Wound.transform.GetChild(thisWoundsIndex).gameObject.SetActive(true);
            wounds[i] = Wound.transform.GetChild(thisWoundsIndex).gameObject;
        }

        foreach (GameObject wound in wounds)
        {
           wound.GetOrAddComponent<MouseEventSystem>().MouseEvent += WoundHasClicked;
        }
    }

    private void WoundHasClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN)
        {
            if (woundsClick)
            {
                int targetIndex = System.Array.IndexOf(wounds, target);

                sManager.Play(clickFXClip);
                if (CreamSelected)
                {
                    woundsClick = false;
                    canClick = false;                        
                    // Disabling the collider keeps this wound from being creamed again; step is
                    // counted now, before the animation ends, and PutTheCream compares it with
                    // maxWoundsIndex once its last tween finishes.
                    wounds[targetIndex].GetComponent<CircleCollider2D>().enabled = false;

                    step++;

                    Vector3 newPos = new Vector3(target.transform.position.x + CreamXpos, target.transform.position.y + CreamYpos);

                    CreamSequence.transform.DOMove(newPos, 1f).OnComplete(() => {
                        // Tilts the tube 30 degrees from its current angle; PutTheCream rotates it
                        // back to zero.
                        Vector3 newRot = new Vector3(0, 0, CreamSequence.transform.eulerAngles.z - 30);
                        CreamSequence.transform.DORotate(newRot, 0.5f);
                        
                           StartCoroutine(PutTheCream(targetIndex));                        
                       
                    });                 

                }
                if (BandageSelected)
                {
                    canClick = false;
                    target.GetComponent<CircleCollider2D>().enabled = false;
                    bandageIndex++;
                    // The wound's first child shows the bandage frame currently selected on the
                    // Bandage sequence, then scales to 0.45.
                    wounds[targetIndex].transform.GetChild(0).GetComponent<ObjectSequence>().setCurrentChildIndex(Bandage.CurrentChildIndex);
                    sManager.Play(aidFXClip); 
                    wounds[targetIndex].transform.GetChild(0).transform.DOScale(0.45f, 0.5f);

                    // With five wounds, the fifth bandage brings bandageIndex to 5 and schedules
                    // DoEndGame one second later.
                    if (bandageIndex >= maxWoundsIndex)
                    {
                        sManager.Play(goodFXClip);
                        Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity);                            
                        step = 0;
                        Invoke("DoEndGame", 1f);
                    }
                }


                if (SpongeSelected)
                {
                    woundsClick = false;                      

                    // The sponge travels to the wound, punches upward, then steps 2 units right;
                    // wound clicks reopen only after that last move.
                    Sponge.transform.DOMove(target.transform.position, 1f).OnComplete(() => {

                        sManager.Play(washFXClip);
                        index++;
                        Sponge.transform.DOPunchPosition(Vector2.up, 1f).OnComplete(() => {


                            Vector3 newPos = new Vector3(target.transform.position.x + 2, target.transform.position.y);

                            Sponge.transform.DOMove(newPos, 0.5f).OnComplete(()=> {
                                woundsClick = true;

                                // After the final wash the sponge returns home with its collider
                                // disabled, and every wound collider is re-enabled so the cream
                                // stage can click them.
                                if (index >= maxWoundsIndex)
                                {
                                    SpongeSelected = false;
                                    canClick = true;
                                    sManager.Play(goodFXClip);
                                    Instantiate(goodEffectPrefab, Vector2.zero, Quaternion.identity);

                                Sponge.transform.DOMove(spongeInitPosition, 1f).OnComplete(()=> {
                                        Sponge.GetComponent<PolygonCollider2D>().enabled = false;
                                    });

                                    foreach (GameObject wound in wounds)
                                    {
                                        wound.GetComponent<CircleCollider2D>().enabled = true;
                                    }


                                }                                
                            });

                        });

                        // Runs once the sponge arrives: the washed wound stops taking clicks and
                        // fades to 60 percent alpha.
                        target.GetComponent<CircleCollider2D>().enabled = false;
                        target.GetComponent<SpriteRenderer>().DOFade(0.6f, 0.5f);


                    });
                }
            }
        }
    }

    /// <summary>
    /// Reached through Invoke by name, so renaming this method breaks the end of the game.
    /// </summary>
    private void DoEndGame()
    {
        Debug.Log("END GAME GOOD!");
        canClick = false;
        die(1);
    }

    /// <summary>
    /// Plays the cream application for wounds[index]: two 0.2 s frame changes, a cap spawned beside
    /// the tube and moved onto the wound, and after about 1.6 s in total the cap and wound fade
    /// while the tube resets. The parameter index hides the field of the same name, which is why
    /// the field is reached as this.index.
    /// </summary>
    IEnumerator PutTheCream(int index)
    {          
       
        yield return new WaitForSeconds(0.2f);
        CreamSequence.setCurrentChildIndex(1);
        yield return new WaitForSeconds(0.2f);
        CreamSequence.setCurrentChildIndex(2);
        
        yield return new WaitForSeconds(0.2f);

        Vector3 CreamPos = new Vector3(CreamSequence.transform.position.x - CreamCapXvalue, CreamSequence.transform.position.y - CreamCapYValue);
        GameObject creamCap = Instantiate(CreamCap, CreamPos, Quaternion.identity);
        creamCaps.Add(creamCap);
        sManager.Play(cremeFXClip);

        creamCap.transform.DOMove(wounds[index].transform.position, 0.5f);
        yield return new WaitForSeconds(1f);

        creamCap.GetComponent<SpriteRenderer>().DOFade(0.8f, 0.4f).OnComplete(()=> {
            wounds[index].GetComponent<SpriteRenderer>().DOFade(0.3f, 0.2f);                
            CreamSequence.setCurrentChildIndex(0);

            CreamSequence.transform.DORotate(Vector3.zero, 0.2f).OnComplete(()=> {
                CreamSequence.transform.DOMoveX(-0.1f,  0.5f).OnComplete(()=>{
                 
                        woundsClick = true;

                        // When all wounds are creamed, the tube returns, its caps are destroyed,
                        // canClick is restored, and wound colliders are re-enabled for bandaging.
                        if (step >= maxWoundsIndex)
                        {
                            sManager.Play(goodFXClip);
                            
                                CreamSelected = false;

                            Instantiate(goodEffectPrefab, Vector2.zero, Quaternion.identity);                            

                        CreamSequence.transform.DOMove(CreamInitPosition, 1f).OnComplete(() => {
                            foreach (GameObject cap in creamCaps)
                            {
                                        Destroy(cap);                                        
                            }
                            canClick = true;
                                });
                                
                            // Resetting the wash counter also makes the CreamClicked check fail,
                            // so the cream tube cannot be picked again.
                            this.index = 0;
                            foreach (GameObject wound in wounds)
                            {
                                wound.GetComponent<CircleCollider2D>().enabled = true;
                            }
                        }

                    });

                });              

        });

    }

    /// <summary>
    /// Sponge selection needs only canClick, with no stage counter check.
    /// </summary>
    private void SpongeClicked(GameObject target, MouseEventType type)
    {      
        if (type == MouseEventType.DOWN)
        {
            if (canClick)
            {
                sManager.Play(clickFXClip);

                target.transform.DOScale(1.1f, 0.2f);
                canClick = false;
                SpongeSelected = true;
            }

        }
   }
        

    private void CreamClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN)
        {
            if (canClick)
            {
                // Cream can be picked only after every wound has been washed.
                if (index >= maxWoundsIndex)
                {
                    sManager.Play(clickFXClip);

                    target.transform.DOScale(1.1f, 0.2f);
                    canClick = false;
                    CreamSelected = true;
                }

            }

        }
    }

    private void BandageClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN)
        {
            if (canClick)
            {
                // Bandage can be picked only after every wound has been creamed.
                if (step >= maxWoundsIndex)
                {
                    sManager.Play(clickFXClip);

                    target.transform.DOScale(1.1f, 0.2f);
                    canClick = false;
                   BandageSelected = true;
                }

            }

        }
    }
}
