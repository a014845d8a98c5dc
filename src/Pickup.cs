/*
 * Grants invulnerability: when an object tagged Player enters the trigger, it sets the GameManager
 * flag and turns on the player's child Glow sprite. It then plays the sound effect unless sound is
 * set to off, and destroys itself so it works only once.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
    private GameManager gameManager;
    public AudioClip sfx;

    private void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
    }

    private void Update()
    {
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.tag == "Player")
        {
            gameManager.playerInvulnerable = true;
            col.gameObject.transform.Find("Glow").GetComponent<SpriteRenderer>().enabled = true;
            if(PlayerPrefsManager.GetSound() != "off")
                AudioSource.PlayClipAtPoint(sfx, transform.position);
            Destroy(this.gameObject);
        }
    }
}
