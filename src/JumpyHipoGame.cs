/*
 * Runs a platform level around a HipoPlatformControler: it subscribes to the character's landing
 * and jump events, plays sounds and counts the collectables the character touches. Each landing
 * remembers the platform and its Respawn child. Falling below y -7.63 costs a life and puts the
 * character back at that spawn, or at originalSpawn before any landing or when the platform has no
 * such child. Standing on endPlatform wins and running out of lives loses; both endings disable
 * the controller and force the idle animation.
 */
using UnityEngine;
using UnityEngine.Events;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Sound;
using DG.Tweening;
using EduUtils.Data;
using EduUtils.Interface;

public class JumpyHipoGame : MainGameScript
{
    public LifeHUD lifeHUD;
    public AudioClip goodFX;
    public AudioClip jumpFX;
    public AudioClip badFX;
    public HipoPlatformControler character;
    public Transform originalSpawn;
    public ParticleSystemCleaner goodEffect;
    public Transform endPlatform;
    public int toCollect = 4;

    [ReadOnly]
    public int collected = 0;
    Transform lastPlatform;
    Transform lastPlatformSpawn;
    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip jumpFXClip;
    SoundClip badFXClip;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        jumpFXClip = sManager.addSound(jumpFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        character.Landed += Character_Landed;
        character.gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += starHit;
        character.JumpSound += Character_JumpSound;
        // Init is called after the events are hooked up, and it has to come before the
        // controller's first FixedUpdate.
        character.Init();
    }

    void Character_JumpSound()
    {
        sManager.Play(jumpFXClip);
    }

    void starHit(ColliderEventSystem eventTarget, Collider2D other)
    {
        // Only objects tagged "collecatable" count, and each one is destroyed when touched.
        if (other.tag == "collecatable")
        {
			sManager.Play(goodFXClip);
            Instantiate(goodEffect, other.transform.position, Quaternion.identity);
            Destroy(other.gameObject);
            collected += 1;
        }
    }

    void Character_Landed(Collider2D platform)
    {
        lastPlatform = platform.transform;
        lastPlatformSpawn = platform.transform.Find("Respawn");
    }

    void Update()
    {
        // Once gameIsDead is set, falls and the goal are no longer checked.
        if (gameIsDead)
            return;
        if (character.transform.position.y < -7.63f)
        {
			sManager.Play(badFXClip);
            if (lifeHUD.decreaseLifes() <= 0)
            {
                character.enabled = false;
                character.anim.Play("idle_hipo", 0);
                Debug.Log("END GAME BAD!");
                die(0);
            }
            else
            {
                character.transform.position = lastPlatformSpawn != null ? lastPlatformSpawn.position : originalSpawn.position;
                Debug.Log("Reset");
            }
        }

        // Character_Landed sets lastPlatform, so a win needs the character to be grounded with its
        // most recent landing on endPlatform.
        if (character.grounded && lastPlatform == endPlatform && !gameIsDead)
        {
            character.enabled = false;
            character.anim.Play("idle_hipo", 0);
            Debug.Log("end game good!");
            die(1);
        }
    }

}
