/*
 * Runs an auto-scrolling level where the poney collects tagged leaves and must reach x = 240
 * without running out of lives. Start registers the sounds, counts objects tagged "collecatable"
 * into toCollect, and hooks the poney's trigger, jump and landing events plus the on-screen up
 * arrow. Each landing stores a checkpoint. Update checks for the finish line, spends a life and
 * respawns at the checkpoint on a fall, and drives the parallax background and the progress bar
 * from horizontal position.
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class LeafCollectorGame : MainGameScript
{
    public LifeHUD lifeHUD;
    
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip jumpFX;

    public PoneyControler poney;

    public ParticleSystemCleaner goodEffectPrefab;

    [ReadOnly] public int toCollect;
    public int collected;

    public Transform paralaxBg;
    public FollowerCam fCamera;

    public ScalingBar bar;

    /// <summary>
    /// Stays at Vector3.zero until the first Landed event, so a fall before any landing respawns
    /// the poney at the origin.
    /// </summary>
    private Vector3 lastCheckPoint;

    #region sound
    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip jumpFXClip;
    #endregion
    // Start is called before the first frame update
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        jumpFXClip = sManager.addSound(jumpFX, "SFX");
        toCollect = GameObject.FindGameObjectsWithTag("collecatable").Length;


        poney.gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += LeafCollectorGame_TriggerEntered;
        poney.JumpSound += Poney_JumpSound;
        poney.Landed += Poney_Landed;

        upArrow.AddComponent<MouseEventSystem>().MouseEvent += doJumpClick;
    }

  

    private void doJumpClick(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.DOWN)
        {
            poney.addJump();
        }
    }

    public GameObject upArrow;

    private void Poney_Landed()
    {
        lastCheckPoint = poney.transform.position;
    }

    private void Poney_JumpSound()
    {
        sManager.Play(jumpFXClip);
    }

    /// <summary>
    /// Each collectable touched plays the good sound, spawns the effect at its position and is
    /// destroyed, so it cannot be counted twice; other tags are ignored.
    /// </summary>
    private void LeafCollectorGame_TriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        if(other.tag == "closeButton")
        {
            return;
        }

        if(other.tag == "collecatable")
        {
            sManager.Play(goodFXClip);
            Instantiate(goodEffectPrefab, other.transform.position, Quaternion.identity);
            Destroy(other.gameObject);
            collected++;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (gameIsDead)
        {
            return;
        }

        if (poney.transform.position.x >= 240)
        {
            if (!gameIsDead)
            {
                // Making the body static and disabling PoneyControler stops its FixedUpdate from
                // resetting the velocity, so the poney stays in place for the end.
                poney.rBody.bodyType = RigidbodyType2D.Static;
                poney.enabled = false;
                poney.anim.Play("staying_poney");
                Debug.Log("end game good");

                die(1);
                return;
            }
        }

       

        if(poney.transform.position.y <= -9.5f)
        {
            Debug.Log("poney fell!");
            sManager.Play(badFXClip);

            // Respawn happens only while decreaseLifes still reports lives left; at zero or below
            // the level ends with die(0).
            if(lifeHUD.decreaseLifes() <= 0)
            {
                poney.rBody.bodyType = RigidbodyType2D.Static;
                poney.enabled = false;
                poney.anim.Play("staying_poney");
                Debug.Log("END GAME BAD");
                die(0);
                return;
            }
            else
            {
                poney.transform.position = lastCheckPoint;
            }
        }

        // The background shifts left by up to 7.49 units as the camera advances; if
        // calculatePrecentage gives 50 at halfway, 50 * 7.49 / 100 = 3.745, negated to -3.745.
        float prec = ScalingBar.calculatePrecentage(fCamera.transform.position.x, 240) * 7.49f / 100;
        prec *= -1;

        paralaxBg.transform.localPosition = new Vector3(prec, 0, 10f);

        bar.precentage = ScalingBar.calculatePrecentage(poney.transform.position.x, 240);
    }
}
