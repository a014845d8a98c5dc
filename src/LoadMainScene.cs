/*
 * Loading screen that starts loading scene index 2 in the background and shows the progress on a
 * slider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class LoadMainScene : MonoBehaviour
{
    public Slider slider;

    private void Start()
    {
        LoadLevel(2);
    }

    public void LoadLevel(int sceneIndex)
    {
        StartCoroutine(LoadAsync(sceneIndex));
    }

    IEnumerator LoadAsync(int sceneIndex)
    {
        // operation created to
        // load the scene in background
        AsyncOperation operation =
                 SceneManager.LoadSceneAsync(sceneIndex);

        while (!operation.isDone)
        {
            // Async progress stops at 0.9 until the scene activates, so dividing by 0.9 fills the
            // bar, e.g. 0.45 becomes 0.5.
            float progress = Mathf.Clamp01(operation.progress / 0.9f);
            slider.value = progress;

            yield return null;
        }
    }
}
