/*
 * A tutorial trigger: when the player enters it, play and the player's animation pause, touch
 * input turns on, and the finger plays a swipe-up or swipe-down hint. It records which gesture it
 * is waiting for. The passed flag is set from elsewhere; the next Update then resumes play, hides
 * the hint, advances tutorialPhase and clears passed, so the resume runs only once.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public GameManager gameManager;
    public GameObject player;
    public GameObject finger;
    public GameObject tutorialFader;
    public GameObject touchControls;

    public bool swipeUp;

    public bool waitingForJump;
    public bool waitingForDuck;

    public bool passed;
    

	// Use this for initialization
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if(passed)
        {
            gameManager.tutorialPhase++;
            gameManager.isPlaying = true;
            player.GetComponent<Animator>().enabled = true;
            finger.SetActive(false);
            tutorialFader.SetActive(false);
            transform.position = Vector3.zero;
            // Touch controls are hidden again until phase 2 is reached; for example, after the
            // first trigger the phase is 1 and they switch off.
            if (gameManager.tutorialPhase < 2)
            {
                touchControls.SetActive(false);
            }
            passed = false;
        }
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "Player")
        {
            touchControls.SetActive(true);
            gameManager.isPlaying = false;
            player.GetComponent<Animator>().enabled = false;
            finger.SetActive(true);
            tutorialFader.SetActive(true);
            if (swipeUp)
            {
                finger.GetComponent<Animator>().SetTrigger("swipeUp");
                waitingForJump = true;
            }
            else
            {
                finger.GetComponent<Animator>().SetTrigger("swipeDown");
                waitingForDuck = true;
            }
        }
    }
}
