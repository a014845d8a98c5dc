/*
 * Shows the saved high score with one lit star per 100 points, up to four stars, and plays the
 * dialog's audio clip on open unless sound is set to "off".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BestScoreDialog : DialogBase
{
    public GameObject[] stars;
    public TextMeshProUGUI scoreText;
    private int scorePerStar = 100;

    private void OnEnable()
    {
        AudioSource sfxSource = GetComponent<AudioSource>();
        if (sfxSource != null)
        {
            if (PlayerPrefsManager.GetSound() != "off")
            {
                sfxSource.Play();
            }
        }

        // Integer division gives whole stars, so 250 lights 2 stars and 480 is capped to 4. The
        // stars array needs at least four entries.
        int starCount = PlayerPrefsManager.GetHighscore() / scorePerStar;
        if (starCount > 4)
        {
            starCount = 4;
        }

        for (int i = 0; i < starCount; i++)
        {
            stars[i].GetComponent<Image>().enabled = true;
        }

        scoreText.text = PlayerPrefsManager.GetHighscore().ToString();
    }
}
