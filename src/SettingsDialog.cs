/*
 * Settings dialog with music, sound and vibration toggles, each stored through PlayerPrefsManager
 * as "on" or "off". Start matches each button's normal and pressed sprites to the saved value.
 * Each toggle method flips the saved value, applies its side effect (starting or stopping the
 * music source, or a test vibration) and updates the sprites the same way. Any saved value other
 * than "off" counts as on.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SettingsDialog : DialogBase
{
    public MusicPlayer musicPlayer;

    public Button musicToggle, soundToggle, vibrationToggle;
    /// <summary>
    /// SpriteState is a struct, so after each change these copies must be assigned back to the
    /// button's spriteState for the pressed sprite to update.
    /// </summary>
    private SpriteState musicToggleState, soundToggleState, vibrationToggleState;
    public Sprite musicOn, musicOnPressed, musicOff, musicOffPressed;
    public Sprite soundOn, soundOnPressed, soundOff, soundOffPressed;
    public Sprite vibOn, vibOnPressed, vibOff, vibOffPressed;

    /// <summary>
    /// The music player is looked up when unset, since ToggleMusic needs its AudioSource.
    /// </summary>
    private void OnEnable()
    {
        if (musicPlayer == null)
        {
            musicPlayer = GameObject.FindObjectOfType<MusicPlayer>();
        }
    }

    private void Start()
    {
        musicToggleState = new SpriteState();
        soundToggleState = new SpriteState();
        vibrationToggleState = new SpriteState();

        // The normal sprite goes on the button's Image; the pressed sprite goes into the state
        // copy.
        if (PlayerPrefsManager.GetMusic() == "off")
        {
            musicToggle.transform.GetComponent<Image>().sprite = musicOff;
            musicToggleState.pressedSprite = musicOffPressed;
        }
        else
        {
            musicToggle.transform.GetComponent<Image>().sprite = musicOn;
            musicToggleState.pressedSprite = musicOnPressed;
        }

        if (PlayerPrefsManager.GetSound() == "off")
        {
            soundToggle.transform.GetComponent<Image>().sprite = soundOff;
            soundToggleState.pressedSprite = soundOffPressed;
        }
        else
        {
            soundToggle.transform.GetComponent<Image>().sprite = soundOn;
            soundToggleState.pressedSprite = soundOnPressed;
        }

        if (PlayerPrefsManager.GetVibration() == "off")
        {
            vibrationToggle.transform.GetComponent<Image>().sprite = vibOff;
            vibrationToggleState.pressedSprite = vibOffPressed;
        }
        else
        {
            vibrationToggle.transform.GetComponent<Image>().sprite = vibOn;
            vibrationToggleState.pressedSprite = vibOnPressed;
        }

        musicToggle.spriteState = musicToggleState;
        soundToggle.spriteState = soundToggleState;
        vibrationToggle.spriteState = vibrationToggleState;
    }

    public void ToggleMusic()
    {
        if (PlayerPrefsManager.GetMusic() == "off")
        {
            PlayerPrefsManager.SetMusic("on");
            // Music starts or stops at once, not just on the next scene.
            musicPlayer.GetComponent<AudioSource>().Play();
            musicToggle.transform.GetComponent<Image>().sprite = musicOn;
            musicToggleState.pressedSprite = musicOnPressed;
        }
        else
        {
            PlayerPrefsManager.SetMusic("off");
            musicPlayer.GetComponent<AudioSource>().Stop();
            musicToggle.transform.GetComponent<Image>().sprite = musicOff;
            musicToggleState.pressedSprite = musicOffPressed;
        }
        
        // The click sound follows the sound setting, not the music setting.
        AudioSource sfxSource = GetComponent<AudioSource>();
        if (sfxSource != null)
        {
            if (PlayerPrefsManager.GetSound() != "off")
            {
                sfxSource.Play();
            }
        }

        musicToggle.spriteState = musicToggleState;
    }

    public void ToggleSound()
    {
        if (PlayerPrefsManager.GetSound() == "off")
        {
            PlayerPrefsManager.SetSound("on");
            soundToggle.transform.GetComponent<Image>().sprite = soundOn;
            soundToggleState.pressedSprite = soundOnPressed;
        }
        else
        {
            PlayerPrefsManager.SetSound("off");
            soundToggle.transform.GetComponent<Image>().sprite = soundOff;
            soundToggleState.pressedSprite = soundOffPressed;

            // Turning sound off still plays the click once, without checking the setting, as the
            // last sound; turning it on plays none.
            AudioSource sfxSource = GetComponent<AudioSource>();
            sfxSource.Play();
        }

        soundToggle.spriteState = soundToggleState;
    }

    public void ToggleVibration()
    {
        if (PlayerPrefsManager.GetVibration() == "off")
        {
            PlayerPrefsManager.SetVibration("on");
            // Vibrates once as feedback, only when vibration is switched on.
            Handheld.Vibrate();

            vibrationToggle.transform.GetComponent<Image>().sprite = vibOn;
            vibrationToggleState.pressedSprite = vibOnPressed;
        }
        else
        {
            PlayerPrefsManager.SetVibration("off");
            vibrationToggle.transform.GetComponent<Image>().sprite = vibOff;
            vibrationToggleState.pressedSprite = vibOffPressed;
        }

        vibrationToggle.spriteState = vibrationToggleState;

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
