/*
 * A hold-to-fill popup: while the pointer is held on it, its slider rises at popUpChangeRate
 * percent per second, and otherwise it falls. Reaching full awards one coin and starts the exit
 * animation. Each enable resets its state, picks a face pair using GameManager's spriteIndex, and
 * on a first game pauses play to show the tutorial finger until the first press. If it isn't
 * filled within five seconds of play, it switches to its angry face; five seconds later it damages
 * the player once and leaves. Leaving only triggers the Destroy animation, and deactivation
 * happens in DestroyAnim.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PopUp : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [Header("Game Objects")] // logic to continue popping or not pop
    public GameManager gameManager;
    public HealthManager healthManager;
    public GameObject player;

	// BackGrounds...
	public PopUpBack popUpBackGrounds;
	
	// Coins that are given upon completing a pop
	public GameObject coinToGive;

	public Tutorial tutorial;
    
    [Space]
    [Header("UI Elements")]
    public Slider popUpSlider;
    public GameObject finger;
    public GameObject tutorialFader;
    public GameObject touchLayer;
    private bool isPressed;
    private Animator ac;

    private float timer = 5.0f;
    private bool playerDamaged;
    private float startTimer = 5.0f;

    private bool popUpAngry;
    private bool gaveCoin;

    Sprite[] faceCouple = new Sprite[2];

	private void Start ()
    {
        popUpSlider = this.gameObject.GetComponentInChildren<Slider>();

        popUpSlider.interactable = false;
	}

    private void OnEnable()
    {
        ac = GetComponent<Animator>();
        ac.SetTrigger("Enter");
        gaveCoin = false;
        popUpAngry = false;
        isPressed = false;
        playerDamaged = false;
        startTimer = 5.0f;
        timer = 5.0f;
        int randIndex = gameManager.spriteIndex;
        // The second face sits 7 entries after the first in Faces: spriteIndex 2 shows Faces[2]
        // first and Faces[9] once the timer runs out, so Faces needs at least spriteIndex + 8
        // entries.
        faceCouple[0] = popUpBackGrounds.Faces[(randIndex + 7)];
        faceCouple[1] = popUpBackGrounds.Faces[randIndex];
        GetComponent<Image>().sprite = faceCouple[1];

        popUpSlider.value = 0.0f;

        if (PlayerPrefsManager.GetSound() != "off")
            this.gameObject.GetComponent<AudioSource>().Play();

        if(gameManager.playedTutorial == false)
        {
            finger.SetActive(true);
            tutorialFader.SetActive(true);
            gameManager.isPlaying = false;
            player.GetComponent<Animator>().enabled = false;
            touchLayer.SetActive(false);
        }
    }

    private void Update ()
    {
        if(isPressed)
        {
            if(!gameManager.playedTutorial)
            {
                finger.SetActive(false);
                tutorialFader.SetActive(false);
                gameManager.isPlaying = true;
                player.GetComponent<Animator>().enabled = true;
                tutorial.gameObject.SetActive(false);
                gameManager.playedTutorial = true;
                touchLayer.SetActive(true);
                PlayerPrefsManager.SetTutorial("true");
            }
            // Dividing by 100 makes popUpChangeRate a percent of the slider per second; a rate of
            // 50 fills it from 0 to 1 in two seconds.
            popUpSlider.value += ((gameManager.popUpChangeRate * Time.deltaTime) / 100);
        }
        else if(!isPressed)
        {
            popUpSlider.value -= ((gameManager.popUpChangeRate * Time.deltaTime) / 100);
        }

		// The slider clamps its value to its maximum, so this exact comparison becomes true once
		// the value is pushed past 1.
		if(popUpSlider.value == 1.0f)
        {
            GiveCoin();
            DestroyFunction();
        }
        else if(gameManager.isDead)
        {
            DestroyFunction();
        }

        // The countdown stops while play is paused, for example during the tutorial, so the popup
        // can't turn angry then.
        if(gameManager.isPlaying)
        {
            startTimer -= Time.deltaTime;
        }
        if(startTimer <= 0)
        {
            GetComponent<Image>().sprite = faceCouple[0];
            if(!popUpAngry)
            {
                ac.SetTrigger("Angry");
                popUpAngry = true;
            }
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                // This branch runs every frame until the object is deactivated, so the flags limit
                // the Angry trigger and the damage to one each per showing.
                if (!playerDamaged)
                {
                    healthManager.TakeDamage();
                    playerDamaged = true;
                }
                DestroyFunction();
            }
        }
    }

    public void DestroyAnim()
    {
        player.GetComponent<AudioSource>().Stop();
        this.gameObject.SetActive(false);
    }

    void DestroyFunction()
    {
        ac.SetTrigger("Destroy");
    }

    void GiveCoin()
    {
        // The guard is needed because Update calls GiveCoin every frame that the slider stays
        // full, until the object is deactivated.
        if (!gaveCoin)
        {
            gaveCoin = true;
            PlayerPrefsManager.AddMoney(1);
            coinToGive.GetComponent<Animator>().SetTrigger("Move");
            if (PlayerPrefsManager.GetSound() != "off")
                coinToGive.GetComponent<AudioSource>().Play();
        }
    }
    
    public void OnPointerDown(PointerEventData eventData)
    {
        if (PlayerPrefsManager.GetSound() != "off")
            player.GetComponent<AudioSource>().Play();
        isPressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (PlayerPrefsManager.GetSound() != "off")
            player.GetComponent<AudioSource>().Stop();
        isPressed = false;
    }
}
