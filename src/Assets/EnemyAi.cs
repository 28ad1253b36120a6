/*
 * Drives a ground enemy with two attacks, a short fist and a long horizontal laser, both drawn
 * with one LineRenderer from the laserOrig point. FixedUpdate turns it toward the player. It then
 * fires the laser when the player is far and it is charged, walks closer when out of fist range,
 * or punches when close. Both coroutines share isAttacking, which freezes facing and blocks new
 * attacks until they end, and each resets its own ready flag after a cooldown. Die raises the
 * shared humanoidDefeated counter, which also scales HP and shortens the warnings.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class EnemyAi : MonoBehaviour
{
    private CharacterAttack characterAttack;
    public float distanceToAttack = 2f;
    public GameObject enemy;
    public Rigidbody2D enemyRb;
    public GameObject player;
    public Transform playerTransform;
    public SpriteRenderer enemySpriteRenderer;
    public Animator enemyAnimator;
    public float distanceToPlayer;
    public int directionToPlayer;
    public float attackCooldown = 1f;
    public float speed = 5f;
    public float attackTimer;
    public bool attackReady = true;
    public bool isAttacking;
    public Color baseColor;
    public Color colorOnHit;
    public int attackPrepareTime = 1;
    public float hitColorDuration = 0.1f;
    public float laserRange = 1000f;
    public float laserCooldown = 7f;
    public float laserStartCooldown = 20f;

    public float laserTimer = 5f;
    public float distanceToLaser = 10f;
    public bool laserReady;
    public int rayCastNumber = 10;
    public int laserPrepareTime = 2;
    public int HP = 100;
    public LineRenderer Line;
    public GameObject laserOrig;
    public float width = 0.02f;
    public LayerMask playerLayer;
    public TextMeshProUGUI WarningText;
    public AudioSource audioSource;
    public AudioClip laserSound;
    public AudioClip getStruck;
    public AudioClip finalStrike;
    public AudioClip fistSound;
    public EvolutionManager evolutionManager;
    public int laserDamage = 20;
    public int fistDamage = 10;
    public float fistWidth = 0.5f;
    public float fistLength = 1f;
    public GameObject cadaver;
    public DialogueManager dialogueManager;
    // Start is called before the first frame update
    void Start()
    {
        // Objects are looked up by exact name, so the scene needs DialogueManager, Player,
        // LaserOrig and WarningText objects, plus a main camera with an AudioSource that plays
        // every clip here.
        dialogueManager = GameObject.Find("DialogueManager").GetComponent<DialogueManager>();
        characterAttack = GameObject.Find("Player").GetComponent<CharacterAttack>();
        Line = GetComponent<LineRenderer>();
        laserOrig = GameObject.Find("LaserOrig");
        Line.enabled = false;
        enemy = gameObject;
        player = GameObject.Find("Player");
        playerTransform = player.transform;
        enemyRb = enemy.GetComponent<Rigidbody2D>();
        enemySpriteRenderer = enemy.GetComponent<SpriteRenderer>();

        baseColor = enemySpriteRenderer.color;
        WarningText = GameObject.Find("WarningText").GetComponent<TextMeshProUGUI>();
        audioSource = Camera.main.GetComponent<AudioSource>();
    }
    void OnEnable()
    {
        // OnEnable runs before Start and again on every re-enable, so the first laser comes
        // laserStartCooldown seconds (20 by default) after activation. evolutionManager is also
        // set here, before FixedUpdate or any coroutine reads it.
        StartCoroutine(LaserReadyFirst());
        evolutionManager = GameObject.Find("EvolutionManager").GetComponent<EvolutionManager>();
        // HP grows with earlier wins: 50 with none defeated, 100 after one, 150 after two.
        HP = 50 * (evolutionManager.humanoidDefeated + 1);
    }

    void FixedUpdate()
    {
        // Distance runs from the collider's bounds centre, not the transform pivot, to the
        // player's pivot.
        distanceToPlayer = Vector2.Distance(enemy.GetComponent<Collider2D>().bounds.center, playerTransform.position);
        // Facing is only updated between attacks, so an attack keeps the direction it started
        // with.
        if (!isAttacking)
        {
            if (playerTransform.position.x > enemy.transform.position.x)
            {
                directionToPlayer = 1;
                enemySpriteRenderer.flipX = true;
                // laserOrig's local x takes the sign of the direction, so both attacks start on
                // the player's side.
                laserOrig.transform.localPosition = new Vector3(Mathf.Abs(laserOrig.transform.localPosition.x), laserOrig.transform.localPosition.y, 0);
            }
            else
            {
                directionToPlayer = -1;
                enemySpriteRenderer.flipX = false;
                laserOrig.transform.localPosition = new Vector3(-Mathf.Abs(laserOrig.transform.localPosition.x), laserOrig.transform.localPosition.y, 0);
            }

        }

        // The laser has priority: it fires only when the player is at least distanceToLaser away,
        // and the early return skips walking for this step.
        if (distanceToLaser <= distanceToPlayer && !isAttacking && laserReady)
        {
            laserReady = false;
            isAttacking = true;

            // Stop horizontal movement
            enemyRb.linearVelocity = new Vector2(0f, enemyRb.linearVelocity.y);
            StartCoroutine(Laser());
            return;
        }

        // Beyond distanceToAttack the enemy walks. Within it, the enemy stops and punches if the
        // fist is ready, and otherwise keeps its last velocity.
        if (distanceToAttack < distanceToPlayer && !isAttacking)
        {
            // Move horizontally toward the player while keeping vertical velocity
            enemyRb.linearVelocity = new Vector2(directionToPlayer * speed, enemyRb.linearVelocity.y);
        }
        else if (!isAttacking && attackReady)
        {
            // Stop horizontal movement before attacking
            enemyRb.linearVelocity = new Vector2(0f, enemyRb.linearVelocity.y);
            StartCoroutine(EnemyAttack());
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public IEnumerator EnemyAttack()
    {
        attackReady = false;
        isAttacking = true;
        // The warning counts down in half-second steps, and the bound drops by 0.5 s per defeated
        // humanoid. With attackPrepareTime 1 and none defeated it shows 1 then 0.5 over one
        // second; after two wins the bound is 0 and no warning appears.
        for (float i = 0; i < attackPrepareTime - evolutionManager.humanoidDefeated * 0.5; i+= 0.5f)
        {
            WarningText.text = "Pozor! Pěst příchází za  " + (attackPrepareTime - evolutionManager.humanoidDefeated * 0.5- i).ToString() + " sekund!";
            yield return new WaitForSeconds(0.5f);
        }
        
        // Play fist sound
        audioSource.PlayOneShot(fistSound);
        WarningText.text = "";

        Line.enabled = true;
        Line.endWidth = fistWidth;
        Line.startWidth = fistWidth;
        Line.startColor = Color.mediumVioletRed;
        Line.endColor = Color.mediumVioletRed;
        Line.positionCount = 2;
        Line.SetPosition(0, laserOrig.transform.position);
        Line.SetPosition(1, new Vector2(laserOrig.transform.position.x + fistLength * directionToPlayer, laserOrig.transform.position.y));
        
        // Two rays, half the fist width above and below the origin, stand in for the thick line.
        // The check repeats rayCastNumber times, attackTimer / rayCastNumber apart. Every hitting
        // check calls GetHit again, so one punch can deal fistDamage up to rayCastNumber times.
        for (int i = 0; i < rayCastNumber; i++)
        {
            if(Physics2D.Raycast(laserOrig.transform.position - new Vector3(0f, fistWidth/2, 0f), transform.right * directionToPlayer, fistLength, playerLayer)
            || Physics2D.Raycast(laserOrig.transform.position + new Vector3(0f, fistWidth/2, 0f), transform.right * directionToPlayer, fistLength, playerLayer))
            {
                Debug.Log("Laser hit player!");
                characterAttack.GetHit(fistDamage);
            }
            yield return new WaitForSeconds(attackTimer / rayCastNumber);
        }
        // isAttacking is cleared before the cooldown, so the enemy can walk and fire the laser
        // while the fist recharges.
        isAttacking = false;
        Line.enabled = false;
        yield return new WaitForSeconds(attackCooldown);
        attackReady = true;
    }
    
    public void EnemyHit( int damage)
    {
        enemySpriteRenderer.color = colorOnHit;
        // Each hit starts its own timer, so when hits come close together the earliest pending
        // timer restores the colour.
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
        // The counter lives on the persistent EvolutionManager, so it carries into later scenes
        // and picks the step below. The first win loads Cutscene 5, the second Cutscene 6, and the
        // third starts dialogue in this scene.
        evolutionManager.humanoidDefeated += 1;
        audioSource.PlayOneShot(finalStrike);
        Debug.Log("Enemy died!");
        cadaver.SetActive(true);
        enemySpriteRenderer.enabled = false;
        // Disabling this component stops FixedUpdate, so the enemy no longer moves or starts
        // attacks.
        gameObject.GetComponent<EnemyAi>().enabled = false;
        // Disabling does not stop coroutines: end the attack under way, ready to fight again if enabled once more
        StopAllCoroutines();
        isAttacking = false;
        attackReady = true;
        Line.enabled = false;
        WarningText.text = "";
        
        if (evolutionManager.humanoidDefeated == 1)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Cutscene 5");
        }
        if (evolutionManager.humanoidDefeated == 2)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Cutscene 6");
        }
        if (evolutionManager.humanoidDefeated == 3)
        {
            dialogueManager.StartAfterAfterSixthDay();
        }


    }

    IEnumerator ResetColor()
    {
        yield return new WaitForSeconds(hitColorDuration);
        enemySpriteRenderer.color = baseColor;
    }
    IEnumerator Laser()
    {
        Debug.Log("Laser 2");
        // Whole-second countdown whose bound drops by 0.5 per defeated humanoid. With
        // laserPrepareTime 2 it runs two steps with none or one defeated, and one step after two.
        for (int i = 0; i < laserPrepareTime - evolutionManager.humanoidDefeated * 0.5; i++)
        {
            WarningText.text = "Pozor! lejzr přichází za " + (laserPrepareTime-i).ToString() + " sekund!";
            yield return new WaitForSeconds(1f);
        }
        WarningText.text = "";
        
        isAttacking = true;
        laserReady = false;
        Line.enabled = true;
        Line.endWidth = width;
        Line.startWidth = width;
        Line.startColor = Color.blue;
        Line.endColor = Color.blue;
        Line.positionCount = 2;
        
        // Play laser sound
        audioSource.PlayOneShot(laserSound);
        
        Line.SetPosition(0, laserOrig.transform.position);
        Line.SetPosition(1, new Vector2(laserOrig.transform.position.x + laserRange * directionToPlayer, laserOrig.transform.position.y));
        // As with the fist, two edge rays are tested rayCastNumber times. With laserTimer 5 and 10
        // checks that is one check every 0.5 s, and each check can deal laserDamage.
        for (int i = 0; i < rayCastNumber; i++)
        {
            if(Physics2D.Raycast(laserOrig.transform.position - new Vector3(0f, width/2, 0f), transform.right * directionToPlayer, laserRange, playerLayer)
            || Physics2D.Raycast(laserOrig.transform.position + new Vector3(0f, width/2, 0f), transform.right * directionToPlayer, laserRange, playerLayer))
            {
                Debug.Log("Laser hit player!");
                characterAttack.GetHit(laserDamage);
            }
            yield return new WaitForSeconds(laserTimer / rayCastNumber);
        }
        isAttacking = false;
        Line.enabled = false;
        yield return new WaitForSeconds(laserCooldown);
        laserReady = true;


    }
    /// <summary>
    /// Only gates the first laser after enabling; later charges come from the cooldown at the end
    /// of Laser.
    /// </summary>
    IEnumerator LaserReadyFirst()
    {
        yield return new WaitForSeconds(laserStartCooldown);
        laserReady = true;
        

    }
}
