using UnityEngine;

public class MusicPlayer : MonoBehaviour 
{
	void Awake ()
	{
		// Keeps one player across scene loads: a copy that finds another already alive destroys
		// itself.
		MusicPlayer[] musicPlayers = FindObjectsOfType<MusicPlayer>();
		// destroys instances if there's more than 1 music player object.
		if(musicPlayers.Length > 1)
			Destroy(this.gameObject);
		DontDestroyOnLoad(this.gameObject);
	}

	private void Start()
	{
		// plays the background music. Checks to see if the user wants this.
		if(PlayerPrefsManager.GetMusic() != "off")
			GetComponent<AudioSource>().Play();
	}
}
