/*
 * Tracks the player's hearts. Each TakeDamage call empties one heart sprite in lives, and the hit
 * that takes health from 1 to 0 also ends the run and opens the continue dialog after 1.5 seconds.
 * ResetLife refills every heart.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HealthManager : MonoBehaviour
{
    [Header("GameObjects")]
    public GameManager gameManager;
    public UIManager uIManager;
    public PlayerController player;

    public int maxHealth;
    public int currentHealth;

    [Space]
    [Header("UI Elements")]
    public GameObject healthUI;
    public TouchControls touchControlsLayer;
    public Image CoinButton;
    public Image CoinImage;

    public GameObject[] lives;
    public Sprite fullHeart;
    public Sprite emptyHeart;
    /// <summary>
    /// Index of the rightmost full heart in lives; it starts at maxHealth - 1 and drops by one per
    /// hit.
    /// </summary>
    public int lifeIndex;

    private Animator playerAC;

    private void Start()
    {
        currentHealth = maxHealth;
        lifeIndex = maxHealth - 1;

        playerAC = player.gameObject.GetComponent<Animator>();
    }

    private void Update()
    {
        
    }

    public void TakeDamage()
    {
        // Only the loss of the last heart is fatal, and that heart is emptied without a HeartDie
        // animation.
        if (currentHealth == 1)
        {

            gameManager.isPlaying = false;
            gameManager.isDead = true;
            playerAC.SetBool("canWalk", false);
            playerAC.SetTrigger("lifeDepleted");

            player.GetComponent<AudioSource>().Stop();

            touchControlsLayer.enabled = false;

            StartCoroutine(OpenContinue());

            Camera.main.transform.GetComponent<Animator>().SetTrigger("zoomIn");

            if (PlayerPrefsManager.GetVibration() != "off")
            {
                Handheld.Vibrate();
            }
            currentHealth--;
            lives[lifeIndex].GetComponent<Image>().sprite = emptyHeart;
            lifeIndex--;
        }
        else
        {
            currentHealth--;
            // The trigger name is one-based. With maxHealth 5, the first hit has lifeIndex 4 and
            // fires "HeartDie5", then lifeIndex becomes 3.
            healthUI.GetComponent<Animator>().SetTrigger("HeartDie" + (lifeIndex + 1));
            lives[lifeIndex].GetComponent<Image>().sprite = emptyHeart;
            lifeIndex--;
        }

        if (PlayerPrefsManager.GetVibration() != "off")
        {
            Handheld.Vibrate();
        }
    }

    public void ResetLife()
    {
        currentHealth = maxHealth;
        lifeIndex = 4;

        // Every entry in lives gets the full sprite, whatever maxHealth is.
        for (int i = 0; i < lives.Length; i++)
        {
            lives[i].GetComponent<Image>().sprite = fullHeart;
        }
    }

    IEnumerator OpenContinue()
    {
        yield return new WaitForSeconds(1.5f);
        uIManager.OpenDialog(uIManager.continueDialog);

        CoinButton.enabled = true;
        CoinImage.enabled = false;
    }
}
