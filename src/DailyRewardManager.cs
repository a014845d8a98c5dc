/*
 * Runs a cooldown between daily reward claims. ClaimReward adds rewardAmount coins and stores the
 * claim date and clock time. SetTimer reads these back and either makes the reward claimable at
 * once (when the stored date number is lower) or computes the seconds left of the
 * hours:minutes:seconds cooldown (on the same date). Update counts that value down each frame,
 * shows it as HH:MM:SS, and switches the button to CLAIM when under one second remains.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class DailyRewardManager : MonoBehaviour
{
    /// <summary>
    /// Length of the cooldown after a claim, set in the Inspector.
    /// </summary>
    public int hours, minutes, seconds;

    [Space]
    public int rewardAmount;

    [Space]
    [Header("UI Elements")]
    public UnityEngine.UI.Button dailyRewardButton;
    public TextMeshProUGUI dailyRewardText;
    public TextMeshProUGUI coinText;

    private TimeSpan startTime, endTime, remainingTime;
    /// <summary>
    /// Seconds left. It stays 0 when SetTimer finds no stored time or a different date, so the
    /// reward is claimable right away.
    /// </summary>
    private float remainingTimeValue;
    private int remainingHours, remainingMinutes, remainingSeconds;
    private string _hours, _minutes, _seconds;

    private void Start()
    {
        dailyRewardButton.enabled = false;
        SetTimer();
    }

    private void Update()
    {
        if (remainingTimeValue >= 1)
        {
            remainingTimeValue -= Time.deltaTime;
            // Splits the seconds into parts, e.g. 9000.4 s gives 2 h, 30 min and 0 s, shown as
            // "02:30:00".
            remainingHours = (int)remainingTimeValue / 3600;
            remainingMinutes = ((int)remainingTimeValue - (remainingHours * 3600)) / 60;
            remainingSeconds = (int)remainingTimeValue - (remainingHours * 3600) - (remainingMinutes * 60);

            _hours = remainingHours.ToString();
            _minutes = remainingMinutes.ToString();
            _seconds = remainingSeconds.ToString();

            // Single digits get a leading zero.
            if (_hours.Length == 1)
            {
                _hours = "0" + remainingHours;
            }
            if (_minutes.Length == 1)
            {
                _minutes = "0" + remainingMinutes;
            }
            if (_seconds.Length == 1)
            {
                _seconds = "0" + remainingSeconds;
            }

            dailyRewardText.text = _hours + ":" + _minutes + ":" + _seconds;
        }
        else
        {
            dailyRewardButton.enabled = true;
            dailyRewardText.text = "CLAIM";
            dailyRewardButton.gameObject.GetComponent<Animator>().SetBool("RewardActive", true);
        }
    }

    private int GetCurrentDate()
    {
        // Joins the day, month and year digits into one number, e.g. 5 March 2024 gives
        // "05032024", which parses as 5032024.
        string[] dateParts = DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture).Split('/');
        return int.Parse(dateParts[0] + dateParts[1] + dateParts[2]);
    }

    private string GetCurrentTime()
    {
        return DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
    }

    public void ClaimReward()
    {
        // Disables the button before paying out and storing the new claim moment, then loads scene
        // index 3.
        dailyRewardButton.enabled = false;
        PlayerPrefsManager.AddMoney(rewardAmount);
        PlayerPrefsManager.SetDate(GetCurrentDate());
        PlayerPrefsManager.SetTime(GetCurrentTime());
        SetTimer();

        dailyRewardButton.gameObject.GetComponent<Animator>().SetBool("RewardActive", false);
        SceneManager.LoadScene(3);
    }

    private void SetTimer()
    {
        // An empty stored time means no claim has been made yet, which leaves the timer at zero.
        if (PlayerPrefsManager.GetTime() != "")
        {
            int claimDate = PlayerPrefsManager.GetDate();
            int currentDate = GetCurrentDate();

            if (currentDate > claimDate)
            {
                dailyRewardButton.enabled = true;
                dailyRewardText.text = "CLAIM";
                dailyRewardButton.gameObject.GetComponent<Animator>().SetBool("RewardActive", true);
            }
            else if (currentDate == claimDate)
            {
                // Remaining time is the cooldown minus (now minus claim time), clamped to between
                // 0 and the cooldown. A claim at 10:00:00 with a 4 h cooldown, checked at
                // 11:30:00, leaves 2:30:00, i.e. 9000 s.
                startTime = TimeSpan.Parse(PlayerPrefsManager.GetTime());
                endTime = new TimeSpan(hours, minutes, seconds);
                TimeSpan currentTime = TimeSpan.Parse(GetCurrentTime());
                TimeSpan elapsedTime = currentTime.Subtract(startTime);
                remainingTime = endTime.Subtract(elapsedTime);
                remainingTimeValue = (float)remainingTime.TotalSeconds;
                remainingTimeValue = Mathf.Clamp(remainingTimeValue, 0, (float)endTime.TotalSeconds);
            }
        }
    }
}
