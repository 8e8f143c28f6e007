/*
 * Runs the title screen. The start button hides the panel and asynchronously loads the next scene
 * in build order while a slider shows progress, and the exit button quits the application.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EnterSenceButton : MonoBehaviour
{
    public GameObject loadSlider;
    public GameObject panel;
    public void OnClick(GameObject but)
    {
        switch (but.name)
        {
            case "start":
                StartGame();
                break;
            case "exit":
                Application.Quit();
                break;
            default:
                break;
        }
    }

    void StartGame()
    {
       
        StartCoroutine(LoadGame());
        panel.SetActive(false);
        loadSlider.SetActive(true);
    }

    IEnumerator LoadGame()
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex + 1);

        while (!operation.isDone)
        {
            // The slider is updated once per frame until the load reports done.
            loadSlider.transform.GetComponent<Slider>().value = operation.progress;
            yield return null;
        }

    }
}
