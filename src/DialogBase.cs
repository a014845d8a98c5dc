/*
 * Base for dialogs: holds the UIManager they use to open and hide UI, and plays the dialog's own
 * AudioSource on enable unless sound is "off".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DialogBase : MonoBehaviour
{
    public UIManager uIManager;

    private void Start()
    {
        // An unset Inspector reference is logged as an error, then looked up in the scene.
        if (uIManager == null)
        {
            Debug.LogError("Set uIManager for dialog -> " + transform.name);
            uIManager = GameObject.FindObjectOfType<UIManager>();
        }
    }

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
    }
}
