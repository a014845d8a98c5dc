/*
 * Drives a run from the menu to death. Start restores the saved skin, places the first hazard
 * ahead of the player and, on a first play, arms the tutorial trigger. TapToPlayClicked either
 * begins the run through StartGame, which swaps the menu UI for the in-game UI and starts the
 * player walking, or reloads scene 2 after a death. While isPlaying is true, Update counts down to
 * each pop-up and refreshes the coin label, and it re-rolls the idle animation every second in all
 * states. Die expects killerHazard to be set already; it picks the death animation from it and
 * opens the continue dialog 1.5 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public bool isPlaying;
    public bool isDead;
    private Camera mainCamera;
    /// <summary>
    /// Seconds until the next idle animation roll; it is reset to 1 after each roll.
    /// </summary>
    private float randomIdleTimer = 1;
    public bool playerInvulnerable;
    private int randomAnimation;

    [Header("Pop-up instantiate variables")]
    public List<GameObject> popUps;
    public float popUpTimerChange;
    /// <summary>
    /// Counts down only while isPlaying is true; StartGame sets it, and it is reset to
    /// popUpSpawnRate after each pop-up.
    /// </summary>
    private float popUpTimer;

    [Header("Pop-up backgrounds variables")]
    public int spriteIndex;

    [Header("Camera Values")]
    public float camMoveDuration;
    private float initialCamSize;
    private float initialCamPosX;
    private float initialCamPosY;
    private float animDuration;

    [Header("Pop-up Values")]
    public float popUpSpawnRate;
    [Tooltip("% change in pop-up slider per second"), Range(1, 100)]
    public float popUpChangeRate;
    [Tooltip("% value of slider when faces change expression"), Range(0, 1)]
    public float faceChangeThreshold;

    [Space]
    [Header("Hazard Variables")]
    public float minHazardDistance;
    public float maxHazardDistance;
    public float shieldSpawnPercentage;
    public GameObject shield;

    [Space]
    [Header("Game Objects")]
    public UIManager uIManager;
    public PlayerController player;
    public Animator playerAC;
    public Transform playerVisual;
    public GameObject hazardPooler;
    public GameObject tutorialTrigger;

    [Space]
    [Header("UI Elements")]
    public GameObject dailyRewardButton;
    public GameObject touchControls;
    public GameObject skinDialogButton;
    public GameObject mainMenuButton;
    public GameObject pauseButton;
    public GameObject gameLogo;
    public GameObject tapToPlay;
    public GameObject healthUI;
    public TextMeshProUGUI coinText;
    public Image coinButton;
    public Image coinImage;
    public TextMeshProUGUI scoreText;
    public Image scoreUI;

    /// <summary>
    /// The hazard that caused the death; Die reads its sound and its fallDown, bump and slip flags,
    /// so it must be assigned before Die is called.
    /// </summary>
    public GameObject killerHazard;

    public bool playedTutorial;
    public int tutorialPhase;

    private void Start()
    {
        // Any stored value other than "true", including the "false" default, counts as not having
        // played the tutorial.
        if (PlayerPrefsManager.GetTutorial() != "true")
        {
            playedTutorial = false;
        }
        else
        { 
            playedTutorial = true; 
        }
        mainCamera = Camera.main;
        // The saved skin string, "0" by default, is parsed as an index into playerAnims, so it
        // must be numeric and within the range of that list.
        playerAC.runtimeAnimatorController = player.playerAnims[int.Parse(PlayerPrefsManager.GetSkin())];
        uIManager.skinDialog.GetComponent<SkinDialog>().FixSkinSize();
        gameLogo.GetComponent<Animator>().SetBool("isBouncing", true);
        tapToPlay.GetComponent<Animator>().SetBool("isBouncing", true);

        uIManager.HideButton(pauseButton);

        animDuration = 0;

        GameObject firstHazard;
        // The pooler receives 0 on a tutorial run and -1 otherwise; what each value selects is
        // decided inside ObjectPooler.
        if (!playedTutorial)
        {
            firstHazard = hazardPooler.GetComponent<ObjectPooler>().GetPooledObject(0);
        }
        else
        {
            firstHazard = hazardPooler.GetComponent<ObjectPooler>().GetPooledObject(-1);
        }

        // The hazard keeps its own height but takes this object's z and rotation. Its x lies
        // between minHazardDistance and maxHazardDistance ahead of the player: with the player at
        // 0 and distances 5 and 9, x lands anywhere from 5 to 9.
        firstHazard.transform.position = new Vector3(player.transform.position.x + Random.Range(minHazardDistance, maxHazardDistance), firstHazard.transform.position.y, transform.position.z);
        firstHazard.transform.rotation = transform.rotation;
        firstHazard.SetActive(true);

        if (!playedTutorial)
        {
            // Touch input stays off during the tutorial, leaving the Tutorial component on the
            // trigger to handle the first hazard.
            touchControls.SetActive(false);

            tutorialTrigger.SetActive(true);
            // Placed 0.7 units before the hazard on x, so the prompt fires before the player
            // reaches the hazard.
            tutorialTrigger.transform.position = new Vector3(firstHazard.transform.position.x - 0.7f, firstHazard.transform.position.y, firstHazard.transform.position.z);

            // The prompt direction follows the hazard's jumpToAvoid flag.
            if(firstHazard.GetComponent<Hazard>().jumpToAvoid)
            {
                tutorialTrigger.GetComponent<Tutorial>().swipeUp = true;
            }
            else
            {
                tutorialTrigger.GetComponent<Tutorial>().swipeUp = false;
            }
        }

        scoreText.enabled = false;
        scoreUI.enabled = false;
        gameLogo.GetComponent<Image>().enabled = true;

        foreach (Image life in healthUI.GetComponentsInChildren<Image>())
        {
            life.enabled = false;
        }

        coinText.text = PlayerPrefsManager.GetMoney().ToString();
    }

    private void Update()
    {
            // The idle roll runs every frame, whether a run is in progress or not.
            randomIdleTimer -= Time.deltaTime;
            if (randomIdleTimer <= 0)
            {
                RandomIdleAnimation();
                randomIdleTimer = 1;
            }

        if (isPlaying)
        {
            popUpTimer -= Time.deltaTime;
        }


        // Example: with popUpSpawnRate 5, a pop-up appears every 5 seconds of play; on a tutorial
        // run the first one comes 8 seconds in.
        if (popUpTimer <= 0 && isPlaying)
        {
            PopUpEnable();
            popUpTimer = popUpSpawnRate;
        }

        if (isPlaying)
        {
            // Refreshed every frame, so coins gained during play show at once.
            coinText.text = PlayerPrefsManager.GetMoney().ToString();
        }
    }

    public void StartGame()
    {
        isPlaying = true;
        isDead = false;

        if (!playedTutorial)
        {
            popUpTimer = 8;
        }
        else
        {
            popUpTimer = popUpSpawnRate;
        }
        

        player.isMoving = true;
        playerAC.SetBool("canWalk", true);

        mainCamera.GetComponent<Animator>().SetTrigger("zoomOut");

        gameLogo.GetComponent<Image>().enabled = false;
        scoreText.enabled = true;
        scoreUI.enabled = true;
        scoreUI.gameObject.GetComponent<Animator>().SetTrigger("Start");
        tapToPlay.GetComponentInChildren<TextMeshProUGUI>().enabled = false;
        tapToPlay.GetComponent<Image>().enabled = false;

        uIManager.HideButton(dailyRewardButton);
        uIManager.HideButton(mainMenuButton);
        uIManager.HideButton(skinDialogButton);
        uIManager.ShowButton(pauseButton);

        foreach (Image life in healthUI.GetComponentsInChildren<Image>())
        {
            life.enabled = true;
        }

        healthUI.GetComponent<Animator>().SetTrigger("HealthTrigger");

        gameLogo.GetComponent<Animator>().SetBool("isBouncing", false);
        tapToPlay.GetComponent<Animator>().SetBool("isBouncing", false);

        coinButton.enabled = false;
        coinImage.enabled = true;
    }

    public void Die()
    {

        // The saved game count goes up once per Die call.
        PlayerPrefsManager.SetGameCount(PlayerPrefsManager.GetGameCount() + 1);

        // Sound counts as on unless the stored value is exactly "off", so an unset setting still
        // plays the sound.
        if (PlayerPrefsManager.GetSound() != "off")
        {
            killerHazard.GetComponent<AudioSource>().Play();
        }

        // The first true flag among fallDown, bump and slip picks the trigger; if none is set, no
        // death trigger fires.
        if (killerHazard.GetComponent<Hazard>().fallDown)
        {
            playerAC.SetTrigger("fallDown");
        }
        else if (killerHazard.GetComponent<Hazard>().bump)
        {
            playerAC.SetTrigger("bump");
        }
        else if (killerHazard.GetComponent<Hazard>().slip)
        {
            playerAC.SetTrigger("slip");
        }

        isPlaying = false;
        isDead = true;
        playerAC.SetBool("canWalk", false);

        player.GetComponent<AudioSource>().Stop();

        dailyRewardButton.GetComponent<Image>().enabled = false;

        StartCoroutine(OpenContinue());

        Camera.main.transform.GetComponent<Animator>().SetTrigger("zoomIn");

        if (PlayerPrefsManager.GetVibration() != "off")
        {
            Handheld.Vibrate();
        }

    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the 1.5 s delay stretches if timeScale is lowered. After
    /// the dialog opens, the coin button and coin image are swapped back from the way StartGame set
    /// them.
    /// </summary>
    IEnumerator OpenContinue()
    {
        yield return new WaitForSeconds(1.5f);
        uIManager.OpenDialog(uIManager.continueDialog);

        coinButton.enabled = true;
        coinImage.enabled = false;
    }   

    public void TapToPlayClicked()
    {
        if (isDead)
        {
            // A dead run restarts by loading build index 2 rather than calling StartGame again.
            SceneManager.LoadScene(2);
        }
        else
        {
            StartGame();
        }
    }

    public void RandomIdleAnimation()
    {
        // With integer arguments Random.Range returns 0 to 99, so 0-44 gives animation 2 (45%),
        // 45-84 gives 3 (40%) and 85-99 gives 1 (15%).
        float randomIndex = Random.Range(0, 100);

        if (randomIndex < 45)
        {
            randomAnimation = 2;
        }
        else if (randomIndex < 85)
        {
            randomAnimation = 3;
        }
        else
        {
            randomAnimation = 1;
        }

        playerAC.SetInteger("randomAnimation", randomAnimation);

    }

    public void PopUpEnable()
    {
        // Before the tutorial is done the search always starts at index 2, which needs at least
        // three pop-ups in the list.
        int randomIndex = 2;
        if (playedTutorial)
        {
            randomIndex = Random.Range(0, popUps.Count);
        }

        bool enabledPopUp = false;
        // Steps forward cyclically for at most popUps.Count tries and enables the first inactive
        // pop-up. Example: with 4 pop-ups and a start at index 3, if 3 is active and 0 is not, 0
        // is enabled. If all are active, nothing is enabled.
        for (int i = 0; i < popUps.Count; i++)
        {
            if (popUps[randomIndex].activeSelf == false)
            {
                popUps[randomIndex].SetActive(true);
                enabledPopUp = true;
                break;
            }
            else
            {
                randomIndex = (randomIndex + 1) % popUps.Count;
            }
        }

        if (enabledPopUp)
        {
            // Integer range, so the value is 0 to 6; it stays unchanged when no pop-up was
            // enabled.
            spriteIndex = Random.Range(0, 7);
        }
    }
}
