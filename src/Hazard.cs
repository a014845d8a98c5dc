/*
 * Obstacle behaviour for pooled hazards. Each frame a hazard compares its right edge with the
 * player's position plus or minus half the camera's visible width. When it comes within range it
 * spawns the next hazard from the pool ahead of the player, only once, guarded by spawnedHazard.
 * When it falls behind, it deactivates itself. While overlapping the player, it either ends the
 * run through GameManager.Die, recording itself as killerHazard, or uses up the player's shield.
 * During the tutorial, spawns use a fixed pool index and distance and move the tutorial trigger.
 */
using UnityEngine;

public class Hazard : MonoBehaviour
{
    private GameManager gameManager;
    private PlayerController player;
    private Animator playerAC;
    private UIManager uIManager;
    /// <summary>
    /// Which move avoids the hazard. slideToAvoid is checked first, and a hazard with neither flag
    /// never harms the player.
    /// </summary>
    public bool slideToAvoid;
    public bool jumpToAvoid;

    private ObjectPooler objectPooler;

    private Camera cam;
    private float padding;
    private float camWidth;
    /// <summary>
    /// True once this hazard has spawned its successor; ActivateNextHazard clears it on the newly
    /// spawned hazard.
    /// </summary>
    public bool spawnedHazard;

    [Space]
    [Header("Causes the player to:")]
    public bool fallDown;
    public bool bump;
    public bool slip;
    

    private void Start()
    {
        player = GameObject.FindObjectOfType<PlayerController>();
        gameManager = GameObject.FindObjectOfType<GameManager>();
        uIManager = GameObject.FindObjectOfType<UIManager>();
        playerAC = player.gameObject.GetComponent<Animator>();
        objectPooler = GameObject.Find("HazardPooler").GetComponent<ObjectPooler>();

        cam = Camera.main;
        // A quarter of the sprite width, used as an extra margin in the spawn and despawn tests.
        padding = gameObject.GetComponent<SpriteRenderer>().size.x / 4f;
    }

    private void Update()
    {
        // Visible world width of the orthographic camera, recomputed each frame.
        camWidth = (cam.orthographicSize * 2) * cam.aspect;

        // Spawns when the right edge plus padding passes the player's x plus half the visible
        // width. Example: with sprite width 2, padding 0.5, orthographic size 5 and aspect 16:9,
        // camWidth is about 17.78, so with the player at 0 the successor spawns once x < 7.39.
        // Before the tutorial is played only the second test can pass, using a fixed 5-unit margin
        // (x < 2.89 in the same case).
        if (transform.position.x + (GetComponent<SpriteRenderer>().size.x / 2) + padding < player.transform.position.x + camWidth / 2 && spawnedHazard == false && gameManager.playedTutorial == true )
        {
            ActivateNextHazard();
            spawnedHazard = true;
        }
        else if (transform.position.x + (GetComponent<SpriteRenderer>().size.x / 2) + 5 < player.transform.position.x + camWidth / 2 && spawnedHazard == false )
        {
            ActivateNextHazard();
            spawnedHazard = true;
        }

        // Deactivates once the hazard is behind the player by more than half the visible width.
        if (transform.position.x + (GetComponent<SpriteRenderer>().size.x / 2) + padding < player.transform.position.x-camWidth/2f)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        // Runs on every physics step while overlapping, so the check repeats until the player
        // avoids the hazard, a shield disables the collider, or the player dies.
        if (other.CompareTag("Player") && !gameManager.isDead)
        {
            if (slideToAvoid)
            {
                if (!other.GetComponent<PlayerController>().isSliding)
                {
                    // A shield absorbs one hit: the flag is cleared, the Glow child's sprite is
                    // hidden, and this collider is disabled so the rest of the overlap cannot
                    // kill.
                    if (gameManager.playerInvulnerable)
                    {
                        gameManager.playerInvulnerable = false;

                        if (PlayerPrefsManager.GetVibration() != "off")
                        {
                            Handheld.Vibrate();
                        }
                        
                        other.transform.Find("Glow").GetComponent<SpriteRenderer>().enabled = false;
                        GetComponent<BoxCollider2D>().enabled = false;
                    }
                    else
                    {
                        // Recorded so ContinueDialog.BuyLife can remove this hazard on revive.
                        gameManager.killerHazard = gameObject;
                        gameManager.Die();
                    }  
                }
            }
            else if (jumpToAvoid)
            {
                if (!other.GetComponent<PlayerController>().isJumping)
                {
                    if (gameManager.playerInvulnerable)
                    {
                        gameManager.playerInvulnerable = false;

                        if (PlayerPrefsManager.GetVibration() != "off")
                        {
                            Handheld.Vibrate();
                        }
                        
                        other.transform.Find("Glow").GetComponent<SpriteRenderer>().enabled = false;
                        GetComponent<BoxCollider2D>().enabled = false;
                    }
                    else
                    {
                        gameManager.killerHazard = gameObject;
                        gameManager.Die();
                    } 
                }
            }
        }
    }


    public void ActivateNextHazard()
    {
        GameObject hazard;

        // While tutorialPhase is below 2 and the tutorial is unplayed, pool index 8 is requested
        // and placed exactly 9 units ahead. Otherwise index -1 is requested and placed at a random
        // distance between the GameManager's minimum and maximum.
        if (!gameManager.playedTutorial && gameManager.tutorialPhase<2)
        {
            hazard = objectPooler.GetPooledObject(8);
        }
        else
        {
            hazard = objectPooler.GetPooledObject(-1);
        }
        // Cleared so the reused hazard can spawn its own successor.
        hazard.GetComponent<Hazard>().spawnedHazard = false;
        

        // Keeps the pooled hazard's own height and this hazard's depth.
        Vector3 newPosition = new Vector3(player.transform.position.x + Random.Range(gameManager.minHazardDistance, gameManager.maxHazardDistance),
                                                    hazard.transform.position.y,
                                                    transform.position.z);

        if (!gameManager.playedTutorial && gameManager.tutorialPhase < 2)
        {
            newPosition = new Vector3(player.transform.position.x + 9,
                                                hazard.transform.position.y,
                                                transform.position.z);
        }

        hazard.transform.position = newPosition;
        hazard.transform.rotation = transform.rotation;
        // The collider is re-enabled because a shield hit may have disabled it before the object
        // was deactivated.
        hazard.GetComponent<BoxCollider2D>().enabled = true;



        hazard.SetActive(true);

        if (!gameManager.playedTutorial)
        {
            // Until the tutorial is played, the tutorial trigger sits 0.9 units before the new
            // hazard and asks for an upward swipe only for jump hazards.
            gameManager.tutorialTrigger.transform.position = new Vector3(hazard.transform.position.x - 0.9f,
                                                                       hazard.transform.position.y,
                                                                       hazard.transform.position.z);

            if (hazard.GetComponent<Hazard>().jumpToAvoid)
            {
                gameManager.tutorialTrigger.GetComponent<Tutorial>().swipeUp = true;
            }
            else
            {
                gameManager.tutorialTrigger.GetComponent<Tutorial>().swipeUp = false;
            }

        }

        GameObject shield = gameManager.shield;
        // Rolls 0–100 against shieldSpawnPercentage, so 20 gives about a one-in-five chance after
        // the tutorial. The shield is a new instance placed 3 or 4 units past the hazard (integer
        // Random.Range excludes 5) at a fixed height.
        float shieldPercentage = Random.Range(0f, 100f);

        if (shieldPercentage <= gameManager.shieldSpawnPercentage && gameManager.playedTutorial == true)
        {
            Instantiate(shield, new Vector3(newPosition.x + Random.Range(3, 5), -1.64f, 0), Quaternion.identity);
        }
    }
}
