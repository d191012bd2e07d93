/*
 * Runs a timing game around Portavoce. Portavoce swings back and forth. The first click freezes it
 * and starts barr pulsing. The second click reads barr's width and releases that many child
 * sprites of Portavoce in turn. Any wave collider that touches an object whose name contains
 * "Sacali" wakes it. The rotation tweens are tagged "port" and the bar tweens "barr", so the
 * clicks can stop them with DOTween.Kill. After each volley, ReturnWaves hides the waves. It then
 * calls die(1) once enough wake-ups are counted, or restarts the swing after 1.5 s. idx and
 * canClick decide which click phase is live.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

/// <summary>
/// Tween settings for the swing: Portavoce turns to max, then to min, each leg taking duration
/// seconds with the rotStyle ease.
/// </summary>
[Serializable]
public class RotValues
{
    public Vector3 max;
    public Vector3 min;
    public float duration;
    public Ease rotStyle;
}

public class AwakensTheJackalsScript : MainGameScript
{
    public AudioClip clickFX;
    public AudioClip whistleFX;

    public RotValues values;
    public GameObject Portavoce;
    /// <summary>
    /// Click phase: 0 means Portavoce is swinging, 1 means barr is pulsing and the next click
    /// fires; ReturnWaves sets it back to 0.
    /// </summary>
    private int idx = 0;
    public GameObject barr;
    public ObjectSequence SonorWaves;
    public GameObject[] Waves;

    /// <summary>
    /// Number of wake-ups needed to win; ReturnWaves compares wokeUpJackalsIndex against it.
    /// </summary>
    public int maxJackalsIndex    = 0;
    public int wokeUpJackalsIndex = 0;

    private SoundManager sManager;
    private SoundClip clickFXClip;
    private SoundClip whistleFXClip;

    /// <summary>
    /// False while a volley runs and after the win; DoRotatePortavoce sets it back to true.
    /// </summary>
    private bool canClick = true;

    void Start()
    {
        // Clears sound state before registering this scene's two effects, which are later played
        // through the returned handles.
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        clickFXClip   = sManager.addSound(clickFX, "SFX");
        whistleFXClip = sManager.addSound(whistleFX, "SFX");

        Portavoce.GetOrAddComponent<MouseEventSystem>().MouseEvent += PortavoceWasClicked;

        foreach (GameObject wave in Waves)
        {
            // Trigger contacts on each wave are routed to WokeUpTheShackal.
            wave.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += WokeUpTheShackal;
        }

        StartCoroutine(ShowSonorWaves());

        DoRotatePortavoce();
    }

    private void WokeUpTheShackal(ColliderEventSystem eventTarget, Collider2D other)
    {
        // Disabling the PolygonCollider2D stops the same object from being counted twice.
        if (other.name.Contains("Sacali"))
        {
            wokeUpJackalsIndex++;
            other.GetComponent<PolygonCollider2D>().enabled = false;
            other.GetComponent<ObjectSequence>().setCurrentChildIndex(1);
        }
    }

    void PortavoceWasClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && canClick)
        {
            sManager.Play(clickFXClip);
            // First click starts barr and freezes Portavoce at its current angle; second click
            // locks clicks, freezes barr and fires the volley.
            if (idx == 0)
            {
                DoBarrScale();
                DOTween.Kill("port");
                idx++;
            }
            else
            {
                canClick = false;
                DOTween.Kill("barr");
                GetBarrValue();
            }
        }
    }

    /// <summary>
    /// Shows SonorWaves children 0, 1 and 2 half a second apart and restarts itself, looping every
    /// 1.5 s until StopAllCoroutines in ReturnWaves.
    /// </summary>
    IEnumerator ShowSonorWaves()
    {
        SonorWaves.setCurrentChildIndex(0);
        yield return new WaitForSeconds(0.5f);
        SonorWaves.setCurrentChildIndex(1);
        yield return new WaitForSeconds(0.5f);
        SonorWaves.setCurrentChildIndex(2);
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(ShowSonorWaves());
    }

    void DoRotatePortavoce()
    {
        // Re-enabling clicks here is what makes a new round playable after the Invoke in
        // ReturnWaves.
        canClick = true;
        // The second leg calls this method again, so the swing loops until DOTween.Kill("port").
        Portavoce.transform.DORotate(values.max, values.duration).SetId("port").SetEase(values.rotStyle).OnComplete(() =>
        {
            Portavoce.transform.DORotate(values.min, values.duration).SetId("port").SetEase(values.rotStyle).OnComplete(DoRotatePortavoce);
        });
    }


    void DoBarrScale()
    {
        // Scales barr's X to 1 and then to 0 over one second each, repeating under the "barr" tag
        // until killed.
        barr.transform.DOScaleX(1f, 1f).SetId("barr").OnComplete(() =>
        {
            barr.transform.DOScaleX(0f, 1f).SetId("barr").OnComplete(DoBarrScale);
        });
    }

    private void GetBarrValue()
    {
        // Maps barr's frozen width to a wave count: 0.37 gives floor(3.7) = 3, a full bar gives
        // 10, so Portavoce needs that many children.
        StartCoroutine(InitSpawnWves(Mathf.Floor(barr.transform.localScale.x * 10)));
    }

    IEnumerator InitSpawnWves(float value)
    {
        yield return new WaitForSeconds(0.5f);

        // The whistle starts at volume 0.01 and gains 0.01 per wave, so three waves end at 0.04.
        AudibleSound sound = sManager.Play(whistleFXClip);
        sound.ActualVolume = 0.01f;

        Debug.Log(value);
        for(int i = 0; i < value; i++)
        {
            sound.ActualVolume += 0.01f;
            Portavoce.transform.GetChild(i).gameObject.SetActive(true);
            Portavoce.transform.GetChild(i).gameObject.GetComponent<SpriteRenderer>().DOFade(1f, 0.5f);
            // Fading the wave two steps back keeps the trail to the newest two waves.
            if (i >= 2)
            {
                Portavoce.transform.GetChild(i - 2).gameObject.GetComponent<SpriteRenderer>()
                    .DOFade(0f, 1f);
            }
            // With value 3, the last pass fades wave 1, waits 0.5 s, then fades wave 2; a single
            // wave skips this and stays until ReturnWaves hides it.
            if(value != 1f)
            {
                if(i == (value-1f))
                {
                    Portavoce.transform.GetChild(i - 1).gameObject.GetComponent<SpriteRenderer>().DOFade(0f, 1f);
                    yield return new WaitForSeconds(0.5f);
                    Portavoce.transform.GetChild(i).gameObject.GetComponent<SpriteRenderer>().DOFade(0f, 0.5f);
                }
            }
            
            yield return new WaitForSeconds(0.5f);
        }
        // A count of 0 skips the loop and goes straight here.
        sound.Stop();
        yield return new WaitForSeconds(1f);
        ReturnWaves(value);
    }

    private void ReturnWaves(float waveCount)
    {
        idx = 0;
        sManager.StopAll();

        barr.transform.DOScaleX(0f, 0.5f);
        for(int i = 0; i < waveCount; i++)
        {
            Portavoce.transform.GetChild(i).gameObject.SetActive(false);
            // A zero-length fade resets alpha, so the next volley's DOFade(1) starts from
            // invisible.
            Portavoce.transform.GetChild(i).gameObject.GetComponent<SpriteRenderer>().DOFade(0f, 0f);
        }

        // Cancels the pending rotation restart and stops the sonar loop before die(1).
        if (wokeUpJackalsIndex >= maxJackalsIndex)
        {
            CancelInvoke();
            StopAllCoroutines();
            for (int i = 0; i < waveCount; i++)
            {
                Portavoce.transform.GetChild(i).gameObject.SetActive(false);
            }
            canClick = false;
            Debug.Log("END GAME GOOD!");

            die(1);
        }
        else
        {
            Debug.Log("you still have to wake up " + (maxJackalsIndex - wokeUpJackalsIndex) + " jackals");
            // Invoke calls by method name after 1.5 s.
            Invoke("DoRotatePortavoce", 1.5f);
        }
    }
}
