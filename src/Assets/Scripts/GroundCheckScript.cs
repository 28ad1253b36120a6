/*
 * Acts as the player's ground sensor. While its trigger overlaps anything other than the objects
 * named Player or Enemy, it marks CharacterMovement as grounded unless notGrounded is set.
 */
using UnityEngine;

public class GroundCheckScript : MonoBehaviour
{
    GameObject Player;
    CharacterMovement characterMovement;
    // Start is called before the first frame update
    void Start()
    {
        Player = GameObject.Find("Player");
        characterMovement = Player.GetComponent<CharacterMovement>();
    }

    // Update is called once per frame
    void Update()
    {
        


    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.name != "Player" && collision.gameObject.name != "Enemy" && characterMovement.notGrounded == false)
        {
            characterMovement.onGround = true;
            
            // A pending dash refill is granted once on landing and then consumed.
            if(characterMovement.timeDashReady == true)
            {
                characterMovement.canDash = true;
                characterMovement.timeDashReady = false;
            }
            
            
            
        }
    }

}
