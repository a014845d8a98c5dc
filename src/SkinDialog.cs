/*
 * Skin shop and selector. Start hides the buy button of every skin in the bought-skins string and
 * labels the wear button of the selected skin. BuySkin charges 1000 coins and records the skin as
 * bought and selected, or opens the shop when coins are short. SelectSkin only changes the saved
 * choice. Both swap the player's animator controller and scale only while the game is neither
 * running nor over.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SkinDialog : DialogBase
{
    public GameObject[] buyButtons;
    public GameObject[] wearButtons;
    public PlayerController player;
    public Transform playerVisual;
    public GameManager gameManager;
    public string initialSkin;
    /// <summary>
    /// Bought skin ids as a string of digit characters, one per skin.
    /// </summary>
    private string boughtSkins;

    private void Start()
    {
        if (player == null)
        {
            Debug.LogError("Set playerController for dialog -> " + transform.name);
            player = GameObject.FindObjectOfType<PlayerController>();
        }

        if (gameManager == null)
        {
            Debug.LogError("Set gameManager for dialog -> " + transform.name);
            gameManager = GameObject.FindObjectOfType<GameManager>();
        }

        boughtSkins = PlayerPrefsManager.GetBoughtSkins();
        initialSkin = PlayerPrefsManager.GetSkin();

        for (int i = 0; i < boughtSkins.Length; i++)
        {
            // Subtracting 48, the character code of '0', turns each digit into its index, e.g.
            // "02" hides buy buttons 0 and 2.
            int num = boughtSkins[i] - 48;
            uIManager.HideButton(buyButtons[num]);
        }

        FixSelectButtons();
    }


    public void BuySkin(int skinId)
    {
        if (PlayerPrefsManager.GetMoney() >= 1000)
        {
            AudioSource sfxSource = GetComponent<AudioSource>();
            if (sfxSource != null)
            {
                if (PlayerPrefsManager.GetSound() != "off")
                {
                    sfxSource.Play();
                }
            }

            PlayerPrefsManager.AddMoney(-1000);
            PlayerPrefsManager.SetBoughtSkins(skinId.ToString());
            PlayerPrefsManager.SetSkin(skinId.ToString());

            // During a run or after death the choice is only saved; the live animator is left
            // alone.
            if (!gameManager.isDead && !gameManager.isPlaying)
            {
                player.gameObject.GetComponent<Animator>().runtimeAnimatorController = player.playerAnims[skinId];
                FixSkinSize();
            }

            uIManager.HideButton(buyButtons[skinId]);
            FixSelectButtons();
        }
        else
        {
            uIManager.OpenDialog(uIManager.shopDialog);
        }
    }

    public void SelectSkin(int skinId)
    {
        AudioSource sfxSource = GetComponent<AudioSource>();
        if (sfxSource != null)
        {
            if (PlayerPrefsManager.GetSound() != "off")
            {
                sfxSource.Play();
            }
        }

        PlayerPrefsManager.SetSkin(skinId.ToString());
        if (gameManager.isDead == false && gameManager.isPlaying == false)
        {
            player.gameObject.GetComponent<Animator>().runtimeAnimatorController = player.playerAnims[skinId];
            FixSkinSize();
        }

        FixSelectButtons();
    }

    /// <summary>
    /// Labels only the saved skin's button "SELECTED". The saved skin must parse as an integer, or
    /// int.Parse throws.
    /// </summary>
    private void FixSelectButtons()
    {
        for (int i = 0; i < wearButtons.Length; i++)
        {
            if (i == int.Parse(PlayerPrefsManager.GetSkin()))
            {
                wearButtons[i].GetComponentInChildren<TextMeshProUGUI>().text = "SELECTED";
            }
            else
            {
                wearButtons[i].GetComponentInChildren<TextMeshProUGUI>().text = "SELECT";
            }
        }
    }

    public void FixSkinSize()
    {
        // Skin 0 keeps scale 1; every other skin is scaled by 1.2857.
        if (int.Parse(PlayerPrefsManager.GetSkin()) != 0)
        {
            playerVisual.transform.localScale = new Vector2(1.2857f, 1.2857f);
        }
        else
        {
            playerVisual.transform.localScale = new Vector2(1f, 1f);
        }
    }
}
