/*
 * Offers a second chance after the player dies. A countdown from 4 runs on screen and closes the
 * dialog by itself when it ends. BuyLife charges coins unless an ad was watched, then removes the
 * hazard that killed the player (or resets health), hides the dialog and starts the resume
 * countdown. CountdownEnded restores the running game state, the score UI and the pause button.
 * The dialog shares GameManager, PlayerController and UIManager state, and hides the common fader
 * only when no other tagged dialog is still active.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ContinueDialog : DialogBase
{
    [Header("GameObjects")]
    public GameManager gameManager;
    public HealthManager healthManager;
    public PlayerController player;
    public Animator playerAnimator;
    public Transform playerVisual;
    public ADSManager aDSManager;
    public Camera mainCamera;

    [Space]
    [Header("UI Elements")]
    public CountDown resumeCountDown;
    public TextMeshProUGUI countDownText;
    public GameObject tapToPlay;
    public GameObject pauseButton;
    public GameObject mainMenuButton;
    public GameObject ScoreUI;
    public TextMeshProUGUI coinText;
    public Image coinButton;
    public Image coinImage;
    public TouchControls touchControls;

    /// <summary>
    /// Seconds left before the dialog closes itself; OnEnable resets it to 4 each time the dialog
    /// opens.
    /// </summary>
    private float countDownTimer = 4;
    public int buyLifeCost = 50;

    private void OnEnable()
    {
        countDownTimer = 4;
        uIManager.HideButton(pauseButton);
        uIManager.ShowButton(mainMenuButton);
    }

    private void Update()
    {
        countDownTimer -= Time.deltaTime;
        // Truncating shows whole seconds, so 3.7 displays "3". The text counts 3, 2 and the dialog
        // closes as the timer reaches 1.
        countDownText.text = ((int)(countDownTimer)).ToString();

        if (countDownTimer <= 1)
        {
            tapToPlay.GetComponentInChildren<TextMeshProUGUI>().enabled = true;
            tapToPlay.GetComponent<Image>().enabled = true;
            tapToPlay.GetComponent<Animator>().SetBool("isBouncing", true);

            // When five or more games have been counted, a rewarded video is shown as the offer
            // lapses and the counter is reset to zero.
            if (PlayerPrefsManager.GetGameCount() >= 5)
            {
                aDSManager.ShowRewardBasedVideo();
                PlayerPrefsManager.SetGameCount(0);
            }

            // FindGameObjectsWithTag returns only active objects, and this dialog is still active
            // at this point. A count of one therefore means no other dialog needs the fader.
            if (GameObject.FindGameObjectsWithTag("Dialog").Length <= 1)
            {
                uIManager.fader.SetActive(false);
            }
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Passing watchedAd as true skips the coin charge. Otherwise at least buyLifeCost coins are
    /// needed; if they are short, the game is paused with timeScale 0, the shop opens and the
    /// revive is abandoned.
    /// </summary>
    public void BuyLife(bool watchedAd)
    {
        if (watchedAd==false )
        {
            if (PlayerPrefsManager.GetMoney() >= buyLifeCost)
            {
                PlayerPrefsManager.SetMoney(PlayerPrefsManager.GetMoney()-buyLifeCost);
            }
            else
            {
                Time.timeScale = 0;
                uIManager.OpenDialog(uIManager.shopDialog);
                return;
            }
            
        }

        // Snaps the visible model back onto the player's logical position before resuming.
        playerVisual.position = player.transform.position;

        // A hazard that killed the player is deactivated and cleared. Its own Update only spawns
        // the next hazard once it comes near enough to the player, so if it had not done so yet,
        // the next hazard is spawned here. Deaths without a killer hazard reset health instead.
        if (gameManager.killerHazard!=null)
        {
            if (gameManager.killerHazard.GetComponent<Hazard>().spawnedHazard == false )
            {
                gameManager.killerHazard.GetComponent<Hazard>().ActivateNextHazard();
            }
            else
            {
                gameManager.killerHazard.GetComponent<Hazard>().spawnedHazard = false;
            }
            gameManager.killerHazard.SetActive(false);    
            gameManager.killerHazard = null;
        }
        else
        {
            healthManager.ResetLife();
        }
        

        if (GameObject.FindGameObjectsWithTag("Dialog").Length <= 1)
        {
            uIManager.fader.SetActive(false);
        }

        gameObject.SetActive(false);
        resumeCountDown.calledFromContinueDialog = true;
        resumeCountDown.StartCountDown();
        
    }

    /// <summary>
    /// Restores play: clears the death flags, restores the saved move speed, walk animation, camera
    /// zoom-out and score display, hides the tap-to-play prompt, and swaps the main menu button for
    /// the pause button.
    /// </summary>
    public void CountdownEnded()
    {
        gameManager.isPlaying = true;
        gameManager.isDead = false;
        player.isMoving = true;
        touchControls.enabled = true;
        player.moveSpeed = player.currentMoveSpeed;
        playerAnimator.SetBool("canWalk", true);
        mainCamera.gameObject.GetComponent<Animator>().SetTrigger("zoomOut");
        ScoreUI.GetComponentInChildren<TextMeshProUGUI>().enabled = true;
        ScoreUI.GetComponent<Image>().enabled = true;

        tapToPlay.GetComponentInChildren<TextMeshProUGUI>().enabled = false;
        tapToPlay.GetComponent<Image>().enabled = false;
        tapToPlay.GetComponent<Animator>().SetBool("isBouncing", false);
        // The coin text is refreshed because BuyLife may have spent coins.
        coinText.text = PlayerPrefsManager.GetMoney().ToString();
        coinButton.enabled = false;
        coinImage.enabled = true;

        uIManager.HideButton(mainMenuButton);
        uIManager.ShowButton(pauseButton);
    }

    public void WatchAd()
    {
        aDSManager.ShowRewardBasedVideo();
    }
}
