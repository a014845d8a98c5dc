/*
 * Wraps PlayerPrefs in static getters and setters, one key constant per saved value: high score,
 * coins, time and date, audio and vibration switches, selected and bought skins, tutorial flag and
 * game count. The switches are strings that callers compare with "off", so an unset one, which
 * reads as an empty string, counts as on.
 */
using UnityEngine;

public class PlayerPrefsManager : MonoBehaviour
{
    const string TIME = "time";
    const string DATE = "date";
    const string MUSIC = "musicOn";
    const string SOUND = "soundOn";
    const string VIBRATION = "vibrationOn";
    const string HIGHSCORE = "highscore";
    const string MONEY = "money";
    const string SKIN = "skin";
    const string BOUGHTSKINS = "boughtskins";
    const string PLAYEDTUTORIAL = "tutorial";
    const string GAMECOUNT = "gamecount";

    public static void SetHighscore(int val)
    {
        PlayerPrefs.SetInt(HIGHSCORE, val);
    }

    public static int GetHighscore()
    {
        return PlayerPrefs.GetInt(HIGHSCORE, 0);
    }

    public static void SetMoney(int val)
    {
        PlayerPrefs.SetInt(MONEY, val);
    }

    public static void AddMoney(int val)
    {
        // Reads with the int default of 0, so the first credit starts from zero.
        PlayerPrefs.SetInt(MONEY, PlayerPrefs.GetInt(MONEY) + val);
    }

    public static int GetMoney()
    {
        return PlayerPrefs.GetInt(MONEY, 0);
    }

    public static void SetTime(string val)
    {
        PlayerPrefs.SetString(TIME, val);
    }

    public static string GetTime()
    {
        return PlayerPrefs.GetString(TIME);
    }

    public static void SetDate(int val)
    {
        PlayerPrefs.SetInt(DATE, val);
    }

    public static int GetDate()
    {
        return PlayerPrefs.GetInt(DATE);
    }

    public static void SetMusic(string val)
    {
        PlayerPrefs.SetString(MUSIC, val);
    }

    public static string GetMusic()
    {
        return PlayerPrefs.GetString(MUSIC);
    }

    public static void SetSound(string val)
    {
        PlayerPrefs.SetString(SOUND, val);
    }

    public static string GetSound()
    {
        return PlayerPrefs.GetString(SOUND);
    }

    public static void SetVibration(string val)
    {
        PlayerPrefs.SetString(VIBRATION, val);
    }

    public static string GetVibration()
    {
        return PlayerPrefs.GetString(VIBRATION);
    }

    public static void SetSkin(string val)
    {
        PlayerPrefs.SetString(SKIN, val);
    }

    public static string GetSkin()
    {
        // Defaults to "0", which GameManager parses as the first skin index.
        return PlayerPrefs.GetString(SKIN, "0");
    }

    public static void SetBoughtSkins(string val)
    {
        // Appends val only when it is not already a substring of the stored list. Example: with
        // "03" stored, adding "5" stores "035", while adding "3" changes nothing.
        if (!PlayerPrefs.GetString(BOUGHTSKINS).Contains(val))
        {
            PlayerPrefs.SetString(BOUGHTSKINS, PlayerPrefs.GetString(BOUGHTSKINS) + val);
        }
    }

    public static string GetBoughtSkins()
    {
        return PlayerPrefs.GetString(BOUGHTSKINS, "0");
    }

    public static void SetTutorial(string val)
    {
        PlayerPrefs.SetString(PLAYEDTUTORIAL, "true");
    }

    public static string GetTutorial()
    {
        // Defaults to "false"; GameManager treats anything other than "true" as not played.
        return PlayerPrefs.GetString(PLAYEDTUTORIAL, "false");
    }

    public static void SetGameCount(int val)
    {
        PlayerPrefs.SetInt(GAMECOUNT, val);
    }

    public static int GetGameCount()
    {
        return PlayerPrefs.GetInt(GAMECOUNT, 0);
    }
}
