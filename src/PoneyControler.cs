/*
 * Moves the poney forward at a constant speed and lets it jump only while touching ground.
 * FixedUpdate probes a 0.3-radius circle at feet against groundLayers, raises Landed on the step
 * where grounded turns from false to true, sets horizontal velocity to moveSpeed and picks the
 * animation. Jumps come from the up arrow, from Space mapped onto it, or from other code calling
 * addJump.
 */
using EduUtils.Events;
using UnityEngine;

public class PoneyControler : MonoBehaviour
{
    public float moveSpeed = 10f;
    public float jumpForce = 400f;

    public LayerMask groundLayers;
    public Transform feet;

    public Rigidbody2D rBody;
    public Animator anim;

    [ReadOnly] public bool grounded;

    public event UnityEngine.Events.UnityAction JumpSound;
    public event UnityEngine.Events.UnityAction Landed;

    KeyboardEventSystem kBoard;

    // Start is called before the first frame update
    public void Start()
    {
        kBoard = this.gameObject.AddComponent<KeyboardEventSystem>();
        kBoard.addKey(KeyCode.UpArrow);

        kBoard.addMap(KeyCode.Space, KeyCode.UpArrow);

        kBoard.KeyBoardEvent += KBoard_KeyBoardEvent;
    }

    private void KBoard_KeyBoardEvent(KeyboardEventType keyboardEventType, KeyCode keyCode)
    {
        if (keyboardEventType == KeyboardEventType.DOWN)
        {
            if (keyCode == KeyCode.UpArrow)
            {
          
                    addJump();
            }
        }
    }

    public void addJump()
    {
        if (grounded)
        {
            if(JumpSound != null)
            {
                JumpSound();
            }

            rBody.AddForce(new Vector2(0, jumpForce));

        }
    }
        

    void FixedUpdate()
    {
        // Colliders on the poney's own object are skipped, so any other overlapping collider
        // counts as ground; the loop stops at the first one.
        Collider2D[] cs = Physics2D.OverlapCircleAll(feet.position, 0.3f, groundLayers);

        bool oldValue = grounded;
        grounded = false;
        
        foreach (Collider2D c in cs)
        {
            if(c.gameObject != this.gameObject)
            {
                grounded = true; 
                if (!oldValue)
                {
                    if (Landed != null)
                    {
                        Landed();
                    }
                }
                break;
            }
        }
      

        // Only x is overwritten, keeping the vertical speed produced by gravity and jump forces.
        rBody.velocity = new Vector2(moveSpeed, rBody.velocity.y);

        doAnim();
    }

    private void doAnim()
    {       

        // The run animation needs exact zero vertical speed as well as ground contact; any
        // vertical motion shows the jump animation.
        if(grounded && rBody.velocity.y == 0)
        {
            anim.Play("runing_poney");
        }
        else
        {
            anim.Play("jumping_poney");
        }    
    }
}
