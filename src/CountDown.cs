using UnityEngine;
using TMPro;

/// <summary>
/// Counts 3, 2, 1 in its own text in unscaled time, since it runs while time is stopped, then
/// resumes play; when started by the continue dialog it hands back to it.
/// </summary>
public class CountDown : MonoBehaviour
{
    public TextMeshProUGUI countDownText;
    public ContinueDialog continueDialog;
    public bool calledFromContinueDialog;

    /// <summary>
    /// Starts at 4 so the shown integer reads 3, 2, 1 before ending at 1.
    /// </summary>
    private float countDownTimer;
    private bool counting;

    public void StartCountDown()
    {
        countDownTimer = 4;
        counting = true;
        countDownText.enabled = true;
    }

    private void Update()
    {
        if (!counting)
        {
            return;
        }

        countDownTimer -= Time.unscaledDeltaTime;
        countDownText.text = ((int)(countDownTimer)).ToString();

        if (countDownTimer <= 1)
        {
            counting = false;
            countDownText.enabled = false;
            Time.timeScale = 1;

            if (calledFromContinueDialog)
            {
                calledFromContinueDialog = false;
                continueDialog.CountdownEnded();
            }
        }
    }
}
