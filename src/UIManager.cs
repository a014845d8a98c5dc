/*
 * Opens and closes dialog GameObjects behind a shared fader, and hides or shows buttons. Opening
 * the pause dialog freezes game time by setting timeScale to 0. Only closing the main menu or shop
 * dialog sets it back to 1. The fader is hidden when at most one active object tagged Dialog
 * remains, counted before the closing dialog is deactivated.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIManager : MonoBehaviour
{
    //dialog objects
    public GameObject mainMenuDialog;
    public GameObject settingsDialog;
    public GameObject pauseDialog;
    public GameObject continueDialog;
    public GameObject bestScoreDialog;
    public GameObject shopDialog;
    public GameObject skinDialog;

    public GameObject fader;

    // import a dialog to open...
    // ... and open it
    public void OpenDialog(GameObject dialogToOpen)
    {
        if(!dialogToOpen.activeSelf)
        {
            dialogToOpen.SetActive(true);
        }
        if(!fader.activeSelf)
        {
            fader.SetActive(true);
        }

        if(dialogToOpen == pauseDialog)
        {
            Time.timeScale = 0.0f;
        }
    }

    public void CloseDialog(GameObject dialogToClose)
    {
        if(dialogToClose == mainMenuDialog || dialogToClose == shopDialog)
        {
            Time.timeScale = 1.0f;
        }

        // FindGameObjectsWithTag returns only active objects, and the closing dialog is still
        // active here, so if it carries the Dialog tag, a count of 1 means it is the last one
        // open.
        if(GameObject.FindGameObjectsWithTag("Dialog").Length <= 1)
        {
            fader.SetActive(false);
        }
        dialogToClose.SetActive(false);
    }

    public void HideButton(GameObject button)
    {
        // hide image and text, disable interaction
        button.transform.GetComponent<Image>().enabled = false;
        // A label may be legacy Text, TextMeshPro or both, and each is toggled only if present,
        // while the Image and Button components are required to exist.
        if(button.transform.GetComponentInChildren<Text>() != null)
        {
            button.transform.GetComponentInChildren<Text>().enabled = false;
        }
        if(button.transform.GetComponentInChildren<TextMeshProUGUI>() != null)
        {
            button.transform.GetComponentInChildren<TextMeshProUGUI>().enabled = false;
        }
        
        button.GetComponent<Button>().interactable = false;
    }

    public void ShowButton(GameObject button)
    {
        // show image and text, enable interaction
        button.transform.GetComponent<Image>().enabled = true;
        if(button.transform.GetComponentInChildren<Text>() != null)
        {
            button.transform.GetComponentInChildren<Text>().enabled = true;
        }
        if(button.transform.GetComponentInChildren<TextMeshProUGUI>() != null)
        {
            button.transform.GetComponentInChildren<TextMeshProUGUI>().enabled = true;
        }

        button.GetComponent<Button>().interactable = true;
    }
}
