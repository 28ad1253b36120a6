/*
 * Drives a ground enemy whose only attack is a telegraphed rush across the floor. FixedUpdate
 * faces the player and, when the rush is off cooldown, gives a one-in-ten chance each physics step
 * to start it; otherwise it walks toward the player. Rush shares isAttacking to freeze facing and
 * walking while it controls velocity. Its length, speed and damage scale with phase1Defeated on
 * the persistent EvolutionManager, which Die raises before loading the next cutscene.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class Phase1 : MonoBehaviour
{
    public CharacterAttack characterAttack;
    public float distanceToAttack = 2f;
    public GameObject enemy;
    public Rigidbody2D enemyRb;
    public GameObject player;
    public Transform playerTransform;
    public SpriteRenderer enemySpriteRenderer;
    public Animator enemyAnimator;
    public float distanceToPlayer;
    public int directionToPlayer;
    public float speed = 5f;
    public bool isAttacking;
    public Color baseColor;
    public Color colorOnHit;
    public float hitColorDuration = 0.1f;
    public float squareX = 5f;
    public float squareY = 5f;
    public Vector3 middlePoint;
    public LayerMask rushLayerMask;

    public TextMeshProUGUI WarningText;
    public AudioSource audioSource;

    public int HP = 100;

    public AudioClip getStruck;
    public AudioClip finalStrike;
    public EvolutionManager evolutionManager;
    public int rushDamage = 15;
    public float rushPrepareTime = 2f;
    public float rushCooldown = 5f;
    public float rushSpeed = 10f;
    public bool rushReady = true;
    public int rushDistance = 5;
    public float rushTimer = 1f;


    public Sprite rushSprite;
    public Sprite normalSprite;
    private SpriteRenderer spriteRenderer;
    public Sprite cadaverSprite;
    public GameObject cadaver;
    // Start is called before the first frame update
    void Start()
    {
        middlePoint = new Vector3(this.transform.position.x, this.transform.position.y,0);
        characterAttack = GameObject.Find("Player").GetComponent<CharacterAttack>();

        enemy = gameObject;
        player = GameObject.Find("Player");
        playerTransform = player.transform;
        enemyRb = enemy.GetComponent<Rigidbody2D>();
        enemySpriteRenderer = enemy.GetComponent<SpriteRenderer>();

        baseColor = enemySpriteRenderer.color;
        WarningText = GameObject.Find("WarningText").GetComponent<TextMeshProUGUI>();
        audioSource = Camera.main.GetComponent<AudioSource>();

        spriteRenderer = enemy.GetComponent<SpriteRenderer>();
    }

    void OnEnable()
    {
        evolutionManager = GameObject.Find("EvolutionManager").GetComponent<EvolutionManager>();
        // HP scales with humanoidDefeated, not phase1Defeated: 40 with none defeated, 80 after
        // one.
        HP = 40 * (evolutionManager.humanoidDefeated + 1);
    }

    void FixedUpdate()
    {
        distanceToPlayer = Vector2.Distance(enemy.GetComponent<Collider2D>().bounds.center, playerTransform.position);
        if (!isAttacking)
        {
            if (playerTransform.position.x > enemy.transform.position.x)
            {
                directionToPlayer = 1;
                enemySpriteRenderer.flipX = true;

            }
            else
            {
                directionToPlayer = -1;
                enemySpriteRenderer.flipX = false;
            }
        }

        // Random.Range with ints excludes the upper bound, so this is a 1-in-10 draw per fixed
        // step. At Unity's default 50 fixed steps per second, a ready rush starts after about 0.2
        // s on average.
        if (Random.Range(0, 10) == 5 && !isAttacking && rushReady)
        {
            isAttacking = true;

            // Stop horizontal movement
            enemyRb.linearVelocity = new Vector2(0f, enemyRb.linearVelocity.y);
            StartCoroutine(Rush());
            return;
        }

        // There is no close-range attack; inside distanceToAttack the velocity is left as it was.
        if (distanceToAttack < distanceToPlayer && !isAttacking)
        {
            // Move horizontally toward the player while keeping vertical velocity
            enemyRb.linearVelocity = new Vector2(directionToPlayer * speed, enemyRb.linearVelocity.y);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void EnemyHit(int damage)
    {
        enemySpriteRenderer.color = colorOnHit;
        StartCoroutine(ResetColor());
        HP -= damage;
        // Play enemy hit sound
        if (HP <= 0)
        {
            Die();
        }
        else
        {
            audioSource.PlayOneShot(getStruck);
        }
    }
    void Die()
    {
        // phase1Defeated picks the next scene: the first win loads Cutscene 2, the second Cutscene
        // 3, the third Cutscene 4. Clearing the sprite hides the body while the cadaver object is
        // shown.
        evolutionManager.phase1Defeated += 1;
        audioSource.PlayOneShot(finalStrike);
        Debug.Log("Enemy died!");
        cadaver.SetActive(true);
        spriteRenderer.sprite = null;
        // Disabling the component stops FixedUpdate, so no new rush or walking starts.
        gameObject.GetComponent<Phase1>().enabled = false;
        if (evolutionManager.phase1Defeated == 1)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Cutscene 2");
        }
        if (evolutionManager.phase1Defeated == 2)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Cutscene 3");
        }
        if (evolutionManager.phase1Defeated == 3)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Cutscene 4");
        }


    }

    IEnumerator ResetColor()
    {
        yield return new WaitForSeconds(hitColorDuration);
        enemySpriteRenderer.color = baseColor;
    }
    IEnumerator Rush()
    {
        spriteRenderer.sprite = rushSprite;
        rushReady = false;
        isAttacking = true;
        // Quarter-second countdown whose bound shrinks by 0.75 s per defeated humanoid. With
        // rushPrepareTime 2 it runs eight steps (2 s) with none defeated, five after one, and two
        // after two.
        for(float i = 0; i < rushPrepareTime - evolutionManager.humanoidDefeated * 0.75; i = i + 0.25f)
        {
            WarningText.text = "Pozor bude přejíždět " + (rushPrepareTime - evolutionManager.humanoidDefeated * 0.5 - i).ToString() + " sekund!";
            yield return new WaitForSeconds(0.25f);
        }
        WarningText.text = "";
        // This first push uses humanoidDefeated; each step of the loop below overwrites it with a
        // speed based on phase1Defeated.
        enemyRb.linearVelocity = new Vector2(directionToPlayer * rushSpeed * (evolutionManager.humanoidDefeated + 1), enemyRb.linearVelocity.y);
        // The charge lasts rushTimer × (phase1Defeated + 1) seconds in 0.1 s steps: about 1 s at
        // first, 2 s after one Phase1 win.
        for (float i = 0; i < rushTimer * (evolutionManager.phase1Defeated + 1); i = i + 0.1f)
        {
            {
                // Integer division keeps the multiplier at 1 while phase1Defeated is 0 to 2, and
                // at 2 from 3 to 5.
                enemyRb.linearVelocity = new Vector2(directionToPlayer * rushSpeed*(evolutionManager.phase1Defeated/3+1), enemyRb.linearVelocity.y);
                // The box matches the red gizmo, squareX by squareY around the pivot. A Player
                // inside it is hit on every step it overlaps, for rushDamage × (1 +
                // phase1Defeated) each time, e.g. 15, then 30 after one win.
                foreach (Collider2D target in Physics2D.OverlapBoxAll(this.gameObject.transform.position, new Vector2(squareX, squareY), 0))
                {
                    if (target.gameObject.name == "Player")
                    {
                        characterAttack.GetHit(rushDamage * (1+evolutionManager.phase1Defeated));
                    }
                    // Touching a Wall re-aims at the player so the charge can turn back. The
                    // velocity set here lasts until the next step's assignment above.
                    if(target.gameObject.tag == "Wall")
                        {
                        if(playerTransform.position.x > enemy.transform.position.x)
                        {
                            directionToPlayer = 1;
                            enemySpriteRenderer.flipX = true;
                        }
                        else
                        {
                            directionToPlayer = -1;
                            enemySpriteRenderer.flipX = false;
                        }
                           
                            
                            Debug.Log("Wall hit! Stopping rush.");
                            enemyRb.linearVelocity = new Vector2(directionToPlayer * rushSpeed * (evolutionManager.phase1Defeated +1), enemyRb.linearVelocity.y);
                        
                    }
                }
                yield return new WaitForSeconds(0.1f);

            }
        }
        // Horizontal speed is zeroed and isAttacking cleared before the cooldown, so walking
        // resumes while the rush recharges.
        enemyRb.linearVelocity = new Vector2(0f, enemyRb.linearVelocity.y);
        isAttacking = false;
        spriteRenderer.sprite = normalSprite;
        yield return new WaitForSeconds(rushCooldown);
        rushReady = true;

    }
    /// <summary>
    /// Editor-only drawing of the rush hit box, sized from the same squareX and squareY.
    /// </summary>
    void OnDrawGizmos()
    {
        // Draw a semi-transparent square
        Gizmos.color = new Color(1f, 0f, 0f, 0.4f); // Red with 40% opacity
        Gizmos.DrawCube(transform.position, new Vector3(squareX, squareY, 1f));

        // Draw the outline of the square
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, new Vector3(squareX, squareY, 1f));
    }
    

}
