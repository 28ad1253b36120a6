/*
 * Handles the player's melee attack and the damage the player takes. When the attack is ready, a
 * left click shows the attack sprite, tests one circle around attackPos for an enemy collider and
 * damages it, and a coroutine then restores readiness. GetHit lowers HP and starts a blinking
 * invincibility window that blocks later hits. When HP reaches zero it plays a sound and reloads
 * the active scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterAttack : MonoBehaviour
{
    public int HP = 100;
    public float attackRange = 5f;
    public int damage = 10;
    public bool attackReady = true;
    public float attackCooldown = 1f;
    public Color invincibleColor;
    public Color baseColor;
    public float invincibilityDuration = 2f;
    public int blips = 4;
    public SpriteRenderer spriteRenderer;
    public Collider2D hit;
    public LayerMask enemyLayer;
    /// <summary>
    /// This class does not assign it, so it must be set in the Inspector; both the hit test and the
    /// editor gizmo read its position.
    /// </summary>
    public GameObject attackPos;
    public bool invincible;
    public float attackShowedDuration = 0.5f;
    public GameObject attackShowed;
    public AudioSource audioSource;
    public AudioClip getHitSound;
    public AudioClip freeSlash;
    public AudioClip deathSound;

    void Start()
    {
         audioSource = Camera.main.GetComponent<AudioSource>();
        attackShowed = GameObject.Find("AttackShowed");
        attackShowed.SetActive(false);
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    // Update is called once per frame
    void Update()

    {
        if (Input.GetMouseButtonDown(0) && attackReady)
        {
            Debug.Log("Attack!");
            attackShowed.SetActive(true);
            attackReady = false;
            // OverlapCircle returns one collider even when several enemies overlap, so each click
            // hits at most one target. The object's name decides which component gets EnemyHit.
            hit = Physics2D.OverlapCircle(attackPos.transform.position, attackRange, enemyLayer);
            StartCoroutine(AttackCooldown());
            if (hit != null){
                if(hit.name == "Enemy") {
                    hit.gameObject.GetComponent<EnemyAi>().EnemyHit(damage);
                }
                if(hit.name == "Phase1") {
                    hit.gameObject.GetComponent<Phase1>().EnemyHit(damage);
                }
            }
        }
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(attackPos.transform.position, attackRange);
    }

    IEnumerator AttackCooldown() {
        attackShowed.SetActive(true);
        yield return new WaitForSeconds(attackShowedDuration);
        attackShowed.SetActive(false);
        // Readiness returns after the visible time plus the cooldown, e.g. 0.5 s + 1 s = 1.5 s
        // after the click.
        yield return new WaitForSeconds(attackCooldown);
        attackReady = true;
    }

    public void GetHit(int damage)
    {
        if (!invincible)
        {
            HP -= damage;
            StartCoroutine(InvincibilityFrames());
            if (HP <= 0)
            {
                Die();
            } else {
                audioSource.PlayOneShot(getHitSound);
            }
        }
    }

    IEnumerator InvincibilityFrames()
    {
        invincible = true;
        for (int i = 0; i < blips; i++)
        {
            spriteRenderer.color = invincibleColor;
            // Each blip is one tinted wait and one normal wait of invincibilityDuration / (blips *
            // 2), e.g. 2 / 8 = 0.25 s, so the loop lasts invincibilityDuration in total. With
            // blips at 0 the loop is skipped and invincibility ends in the same call.
            yield return new WaitForSeconds(invincibilityDuration / (blips * 2));
            spriteRenderer.color = baseColor;
            yield return new WaitForSeconds(invincibilityDuration / (blips * 2));
        }
        invincible = false;
        Debug.Log("Player is no longer invincible.");
    }

    public void Die()
    {
        audioSource.PlayOneShot(deathSound);
        Debug.Log("Player died!");
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        Destroy(this.gameObject);
    }
}
