/*
 * Drives the runner. Each frame it ramps forward speed while playing, probes a circle at
 * groundCheck for ground, and feeds the grounded state to the Animator. It turns touch swipes or
 * the space key into jumps and slides, consuming the swipe flags that TouchControls sets.
 * Horizontal velocity is written only while isMoving is set, and drops to zero once the player is
 * dead or play is paused.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D), typeof(Animator))]
public class PlayerController : MonoBehaviour
{
    // player attributes
    [Header("Player Attributes")]
    public float moveSpeed;
    public float jumpForce;
    public float groundCheckRadius;
    public bool isMoving;

    [Space]
    [Header("Game Objects")]
    public GameManager gameManager;
    public TouchControls touchControls;
    public Transform groundCheck;
    public RuntimeAnimatorController[] playerAnims;
    private Rigidbody2D playerRb;
    private Animator playerAC;
    private bool grounded;

    [Space]
    public LayerMask ground;
    public bool isSliding;
    public bool isJumping;
    public float currentMoveSpeed;
    
    private void Start()
    {
        playerRb = GetComponent<Rigidbody2D>();
        playerAC = GetComponent<Animator>();
        currentMoveSpeed = moveSpeed;
    }

    private void Update()
    {
        if(gameManager.isDead == false && gameManager.isPlaying)
        {
            // Speed grows by 0.01 per second until it passes 8; for example, starting from 5 it
            // takes about 300 seconds of play to get there.
            if(currentMoveSpeed <= 8.0f)
                currentMoveSpeed += (0.01f * Time.deltaTime);
        }

        // OverlapCircle returns a collider or null, and the implicit bool conversion makes
        // grounded true when any collider on the ground layers lies within the radius.
        grounded = (Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, ground));
        if(grounded == false)
        {
            isJumping = true;
        }
        else
        {
            isJumping = false;
        }
        playerAC.SetBool("grounded", grounded);

        // Discarding a swipe made in the air stops it from being kept and firing a jump on
        // landing.
        if(touchControls.swipeUp && !grounded)
            touchControls.swipeUp = false;

        if(touchControls.swipeUp && grounded)
            Jump();
        if(touchControls.swipeDown && grounded)
            Slide();

        if(isMoving)
        {
            if(gameManager.isDead || !gameManager.isPlaying)
            {
                playerRb.velocity = new Vector2(0, playerRb.velocity.y);
            }
            else
            {
                playerRb.velocity = new Vector2(currentMoveSpeed, playerRb.velocity.y);
            }
            
        }

        if(Input.GetKeyDown(KeyCode.Space))
        {
            if(grounded)
            {
                Jump();
            }
        }
    }

    private void Jump()
    {
        // Vertical velocity is replaced, not added to, so every jump starts at the same upward
        // speed, whatever the fall speed.
        playerRb.velocity = new Vector2(playerRb.velocity.x, jumpForce);
        touchControls.swipeUp = false;
        playerAC.SetTrigger("jump");
    }

    private void Slide()
    {
        isSliding = true;
        touchControls.swipeDown = false;
        playerAC.SetTrigger("slide");
    }

    private void GetUp()
    {
        isSliding = false;
    }
}
