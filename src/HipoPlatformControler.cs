/*
 * Moves a 2D platform character with the arrow keys (A, W and D map onto them) and an on-screen up
 * arrow, and reports landings, head hits, stomps and jumps through events. The input handlers only
 * write the pressed table. FixedUpdate reads that table on every physics step to check the ground,
 * jump, accelerate, pick an animation and probe the head and feet circles. Init must run before
 * the first FixedUpdate, because FixedUpdate reads pressed entries that Init adds. makeImune
 * starts a blinking period during which no stomps are reported.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using EduUtils.Events;

public class HipoPlatformControler : MonoBehaviour
{
    public event UnityAction<GameObject> HitBreakableWithHead;
    public event UnityAction<Collider2D> StompedEnemy;
    public event UnityAction<Collider2D> Landed;
    public event UnityAction JumpSound;

    public Animator anim;
    public Rigidbody2D rBody;
    public float accelaration = .1f;
    public float moveSpeed = 10f;
    public float jumpForce = 400;
    public Transform feet;
    public Transform head;
    public SpriteRenderer sRenderer;
    public bool isImune = true;
    [ReadOnly] public bool grounded = false;
    [ReadOnly] public bool moving = false;

    public LayerMask groundLayer;
    public LayerMask breakableLayer;
    public LayerMask enemyLayer;

    public GameObject upArrow;

    KeyboardEventSystem kBoard;
    /// <summary>
    /// Current state of the three arrow keys as FixedUpdate sees it; keyboard DOWN/UP events and
    /// the on-screen up arrow both write to it.
    /// </summary>
    Dictionary<KeyCode, bool> pressed = new Dictionary<KeyCode, bool>();
    float moveAxis = 0f;
    bool firstInit = true;

    bool doLastBlink;
    Vector3 lastGroundedPosition;

    /// <summary>
    /// Set when the mouse pressed the up arrow, so that a mouse release can clear a jump request
    /// that no keyboard UP event would clear.
    /// </summary>
    bool mouseUsed;

    /* ANIMATIONS ARE:
        * idle_hipo
        * jumping_hipo
        * running_hipo
        */

    public void Init()
    {
        // Keys and dictionary entries are added only on the first Init, since Dictionary.Add
        // throws on a repeated key; later calls only reset the state.
        if (firstInit)
        {
            kBoard = gameObject.AddComponent<KeyboardEventSystem>();
            kBoard.addKey(KeyCode.RightArrow);
            kBoard.addKey(KeyCode.LeftArrow);
            kBoard.addKey(KeyCode.UpArrow);
            kBoard.addMap(KeyCode.A, KeyCode.LeftArrow);
            kBoard.addMap(KeyCode.W, KeyCode.UpArrow);
            kBoard.addMap(KeyCode.D, KeyCode.RightArrow);

            pressed.Add(KeyCode.LeftArrow, false);
            pressed.Add(KeyCode.RightArrow, false);
            pressed.Add(KeyCode.UpArrow, false);

            kBoard.KeyBoardEvent += KBoard_KeyBoardEvent;
            firstInit = false;
        }

        // lastGroundedPosition is written only here, so ResetToGround returns the character to
        // where it stood at the last Init.
        lastGroundedPosition = transform.position;
        pressed[KeyCode.LeftArrow] = false;
        pressed[KeyCode.RightArrow] = false;
        pressed[KeyCode.UpArrow] = false;

        upArrow.AddComponent<MouseEventSystem>().MouseEvent += doUpArrowClick;
    }

    void doUpArrowClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN)
        {
            pressed[KeyCode.UpArrow] = true;
            mouseUsed = true;
        }
    }

    void KBoard_KeyBoardEvent(KeyboardEventType keyboardEventType, KeyCode keyCode)
    {
        if (keyboardEventType == KeyboardEventType.DOWN)
            pressed[keyCode] = true;
        if (keyboardEventType == KeyboardEventType.UP)
            pressed[keyCode] = false;
    }

    void Update()
    {
        // Releasing any mouse button clears a mouse-started jump press that FixedUpdate has not
        // used yet.
        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2))
        {
            if (mouseUsed)
            {
                mouseUsed = false;
                pressed[KeyCode.UpArrow] = false;
            }
        }
    }


    void FixedUpdate()
    {
        // Hits on the character's own object are skipped. Landed fires only on the step where
        // grounded turns from false to true, and passes the first ground collider found.
        Collider2D[] cld = Physics2D.OverlapCircleAll(feet.position, .3f, groundLayer);
        bool prevGrounded = grounded;
        grounded = false;
        foreach (Collider2D c in cld)
            if (c.gameObject != gameObject)
            {
                grounded = true;
                if (!prevGrounded && Landed != null)
                    Landed(c);
                break;
            }

        // Uses XOR, so holding both directions counts as not moving.
        moving = pressed[KeyCode.LeftArrow] ^ pressed[KeyCode.RightArrow];

        if (pressed[KeyCode.UpArrow] && grounded)
        {
            // The jump request is used up here, so a held key gives one jump per DOWN event
            // instead of one every step.
            pressed[KeyCode.UpArrow] = false;
            if(JumpSound != null)
                JumpSound();
            rBody.AddForce(new Vector2(0, jumpForce));
        }

        if (moving)
        {
            // With accelaration 0.1, moveAxis goes from 0 to 1 in ten steps, which gives velocity
            // x of 10 at moveSpeed 10; reversing walks it back through 0 to -1. With no direction
            // held, the axis drops to 0 but the rigidbody keeps its current horizontal velocity.
            moveAxis += pressed[KeyCode.RightArrow] ? accelaration : accelaration * -1;
            moveAxis = Mathf.Clamp(moveAxis, -1f, 1f);
            rBody.velocity = new Vector2(moveAxis * moveSpeed, rBody.velocity.y);
        }
        else
            moveAxis = 0;

        doAnim();

        // A breakable that stays under the head for several steps starts one delayedBreak per
        // step, so HitBreakableWithHead can fire more than once for it.
        Collider2D[] cldBreak = Physics2D.OverlapCircleAll(head.position, .2f, breakableLayer);
        foreach (Collider2D c in cldBreak)
            StartCoroutine(delayedBreak(c.gameObject));

        // isImune starts true and only doBlink clears it, so no stomp is reported until a
        // makeImune cycle has finished.
        if (!isImune)
        {
            Collider2D[] cldEnemy = Physics2D.OverlapCircleAll(feet.position, .4f, enemyLayer);
            foreach (Collider2D c in cldEnemy)
            {
                if (StompedEnemy != null)
                    StompedEnemy(c);
            }
        }
    }

    public void makeImune(float imuneDuration)
    {
        StartCoroutine(doImune(imuneDuration));
    }

    /// <summary>
    /// Blinking starts at once and repeats every 0.2s. After imuneDuration only the flag is set,
    /// and doBlink ends immunity at its next switch back to full opacity, up to 0.4s later.
    /// </summary>
    System.Collections.IEnumerator doImune(float imuneDuration = 1f)
    {
        isImune = true;
        doLastBlink = false;
        InvokeRepeating("doBlink", 0, .2f);
        yield return new WaitForSeconds(imuneDuration);
        doLastBlink = true;
    }

    void doBlink()
    {
        Color c = sRenderer.color;
        // Any alpha other than exactly 0.5 switches to 0.5, so a fully opaque sprite turns
        // half-transparent first.
        c.a = c.a == .5f ? 1f : .5f;
        sRenderer.color = c;
        if (c.a == 1f && doLastBlink)
        {
            isImune = false;
            CancelInvoke("doBlink");
        }
    }

    System.Collections.IEnumerator delayedBreak(GameObject breakable)
    {
        // Raises the event after the next physics step instead of in the middle of FixedUpdate.
        yield return new WaitForFixedUpdate();
        if (HitBreakableWithHead != null)
            HitBreakableWithHead(breakable);
    }

    void doAnim()
    {
        if (moving)
        {
            Vector3 tmp = transform.localScale;
            // Faces by the sign of the velocity: zero or positive keeps scale x at 1.
            tmp.x = rBody.velocity.x >= 0 ? 1 : -1;
            transform.localScale = tmp;
        }
        if (moving && grounded)
            anim.Play("running_hipo", 0);
        else if (!grounded)
            anim.Play("jumping_hipo", 0);
        else
            anim.Play("idle_hipo", 0);
    }

    public void ResetToGround()
    {
        rBody.position = lastGroundedPosition;
    }
}
