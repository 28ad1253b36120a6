/*
 * Drives the player's running, jumping and dash. Update only reads key presses and sets flags
 * (dashPressed, inDash, spacePressed, moveVertical). FixedUpdate turns those flags into
 * Rigidbody2D velocity during the physics step. While inDash is true, normal steering is skipped
 * and CharacterAttack.invincible is held on. Facing is kept in looksRight and mirrored onto the
 * sprite, the collider offset and the attack objects.
 */
using System.Collections;
using UnityEngine;

public class CharacterMovement : MonoBehaviour
{
    public float leftColliderOffset = 0.55f;
    public float rightColliderOffset = -0.75f;
    
    public float speed = 20f;
    public float jumpForce = 10f;
    public CharacterAttack characterAttack;
    public GameObject player;
    public Rigidbody2D rb;
    public bool onGround = true;
    public BoxCollider2D playerCollider;
    public float spaceTime = 0.3f;
    private SpriteRenderer spriteRenderer;
    public float moveHorizontal;
    public float moveVertical;
    public float deceleration = 2f;
    public bool spacePressed;
    public float dashForce = 20f;
    public bool inDash;
    public bool dashPressed;
    public bool canDash = true;
    /// <summary>
    /// Either 1 or -1; it multiplies dashForce so the dash goes the way the player last moved.
    /// </summary>
    public int looksRight = 1;
    public float dashCooldown = 2f;
    public bool timeDashReady;
    public bool notGrounded;
    public float notGroundedTime = 0.1f;
    public AudioSource audioSource;
    public GameObject attackPos;
    public GameObject attackShowed;
    public AudioClip jumpSound;
    public AudioClip dashSound;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        audioSource = Camera.main.GetComponent<AudioSource>();
        characterAttack = GetComponent<CharacterAttack>();
        player = gameObject;
        rb = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        playerCollider = GetComponent<BoxCollider2D>();
        attackPos = GameObject.Find("AttackPos");
        attackShowed = GameObject.Find("AttackShowed");
    }

    void FixedUpdate()
    {
        if (!inDash)
        {
            moveHorizontal = Input.GetAxis("Horizontal");
            if (!Input.GetKey(KeyCode.A) && !Input.GetKey(KeyCode.D))
            {
                // Any axis value read while neither A nor D is held gets divided, e.g. a smoothed
                // 0.6 becomes 0.3. That gives 0.3 * 20 = 6 units/s instead of 12, so the character
                // slows faster than axis smoothing alone would.
                moveHorizontal /= deceleration;
            }
            rb.linearVelocityX = moveHorizontal * speed;

            // An axis value of exactly 0 changes nothing here, so the last facing is kept while
            // standing still.
            if (moveHorizontal > 0)
            {
                looksRight = 1;
                spriteRenderer.flipX = true;
                playerCollider.offset = new Vector2(rightColliderOffset, playerCollider.offset.y);
                // Mathf.Abs forces the x offset positive when facing right and negative when
                // facing left, so repeating this every step keeps the same result.
                attackPos.transform.localPosition = new Vector3(Mathf.Abs(attackPos.transform.localPosition.x), attackPos.transform.localPosition.y, 0);
                attackShowed.transform.localPosition = new Vector3(Mathf.Abs(attackShowed.transform.localPosition.x), attackShowed.transform.localPosition.y, 0);
            }
            else if (moveHorizontal < 0)
            {
                looksRight = -1;
                spriteRenderer.flipX = false;
                playerCollider.offset = new Vector2(leftColliderOffset, playerCollider.offset.y);
                attackPos.transform.localPosition = new Vector3(-Mathf.Abs(attackPos.transform.localPosition.x), attackPos.transform.localPosition.y, 0);
                attackShowed.transform.localPosition = new Vector3(-Mathf.Abs(attackShowed.transform.localPosition.x), attackShowed.transform.localPosition.y, 0);
            }
        }
        else
        {
            // Update sets inDash and dashPressed together, so the first physics step after Shift
            // comes here and launches the dash once, e.g. looksRight -1 with dashForce 20 gives
            // -20 units/s.
            if (dashPressed)
            {
                characterAttack.invincible = true;
                inDash = true;
                dashPressed = false;
                rb.linearVelocityX = looksRight * dashForce;
                StartCoroutine(WaitForDashEnd());
            }
            else 
            {
                // Later dash steps zero the vertical velocity each physics step, keeping the dash
                // level until WaitForDashEnd clears inDash.
                rb.linearVelocityY = 0;
            }
        }
        if (moveVertical > 0)
        {
            // moveVertical is a one-shot request from Update; it is cleared once applied, so the
            // jump velocity is set in a single step.
            rb.linearVelocityY = moveVertical;
            moveVertical = 0;
        }

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftShift) && canDash)
        {
            audioSource.PlayOneShot(dashSound);
            canDash = false;
            dashPressed = true;
            inDash = true;
            StartCoroutine(WaitForDashReady());
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            audioSource.PlayOneShot(jumpSound);
            spacePressed = true;
            // A press stays pending for spaceTime (0.3 s) and becomes a jump in any frame within
            // that window where onGround is true and no dash is running.
            StartCoroutine(WaitForSpacePress());
            notGrounded = true;
            StartCoroutine(NotGrounded());
        }
        if (spacePressed && onGround == true && inDash == false)
        {
            moveVertical = jumpForce;
            spacePressed = false;
            onGround = false;
        }
    }
    IEnumerator WaitForSpacePress()
    {
        yield return new WaitForSeconds(spaceTime);
        spacePressed = false;
    }

    IEnumerator WaitForDashReady()
    {
        yield return new WaitForSeconds(dashCooldown);
        // Sets timeDashReady once dashCooldown seconds have passed.
        timeDashReady = true;
    }

    IEnumerator WaitForDashEnd()
    {
        yield return new WaitForSeconds(0.2f);
        inDash = false;
        characterAttack.invincible = false;
        // Ends the dash 0.2 s after launch, returning steering and lifting invincibility. WakeUp
        // puts the body back into simulation if it was sleeping.
        rb.WakeUp();
    }
    
    IEnumerator NotGrounded()
    {
        yield return new WaitForSeconds(notGroundedTime);
        notGrounded = false;
    }
}
