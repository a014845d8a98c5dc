/*
 * Daily chest screen. The collect button appears two seconds after start. OpenChest plays the
 * opening animations with a slightly delayed sound and optional vibration, then rewires the same
 * button so that the next press loads scene index 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class DailyBonus : MonoBehaviour
{
    public Animator chestAC;
    public Animator glowAC;
    public Animator textAC;
    public UnityEngine.UI.Button collectButton;

    private void Start()
    {
        StartCoroutine(ShowButton());
    }

    public void OpenChest()
    {
        if (PlayerPrefsManager.GetVibration() != "off")
        {
            Handheld.Vibrate();
        }
        chestAC.SetTrigger("OpenChest");
        glowAC.SetTrigger("Open");
        textAC.SetTrigger("Appear");
        StartCoroutine(PlaySound());

        //Change button action
        collectButton.GetComponentInChildren<TextMeshProUGUI>().text = "Collect";
        // Listeners added from script are cleared, so the next press collects instead of opening
        // the chest again.
        collectButton.onClick.RemoveAllListeners();
        collectButton.onClick.AddListener(CollectReward);
    }

    public void CollectReward()
    {
        SceneManager.LoadScene(2);
    }

    private IEnumerator ShowButton()
    {
        yield return new WaitForSeconds(2f);
        collectButton.GetComponent<Image>().enabled = true;
        collectButton.GetComponentInChildren<TextMeshProUGUI>().enabled = true;
    }

    private IEnumerator PlaySound()
    {
        // The sound plays 0.18 s after OpenChest, and the sound setting is checked only at that
        // moment.
        yield return new WaitForSeconds(0.18f);
        if (PlayerPrefsManager.GetSound() != "off")
        {
            GetComponent<AudioSource>().Play();
        }
    }
}
