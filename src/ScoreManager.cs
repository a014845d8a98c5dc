/*
 * Adds scorePerSeconds points per second of play plus any Pickup amounts. It shows the
 * whole-number part every frame and saves it as the high score whenever the running score reaches
 * the stored one.
 */
using TMPro;
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    public float score;
    public int highScore;
    public int scorePerSeconds;
    public TextMeshProUGUI scoreText;

    private GameManager gameManager;

    private void Start()
    {
        scoreText.text = string.Empty;

        highScore = PlayerPrefsManager.GetHighscore();
        gameManager = FindObjectOfType<GameManager>();
    }

    private void Update()
    {
        if (gameManager.isPlaying)
        {
            score += scorePerSeconds * Time.deltaTime;
        }

        // The cast truncates, so a score of 12.9 shows as 12.
        int tempScore = (int)score;
        scoreText.text = tempScore.ToString();

        if (score >= highScore)
        {
            highScore = tempScore;
            PlayerPrefsManager.SetHighscore(highScore);
        }
    }

    public void Pickup(float pickUpScore)
    {
        score += pickUpScore;
    }
}
