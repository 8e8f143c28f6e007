/*
 * Routes the scene's UI buttons through one OnClick handler that branches on the clicked object's
 * name. It opens or closes the phone, chat, FChatImg and settings panels, toggles the lamp, posts
 * a chat reply through the ChatSystem singleton and its static index, or loads the previous scene.
 * Start also binds a slider to the music AudioSource's volume.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ButtonController : MonoBehaviour
{
    public GameObject STCanvas;
    public GameObject phoneImg;
    public GameObject chatImg;
    public GameObject FChatImg;
    public GameObject setImg;
    public GameObject CSTCanvas;
    public Slider slider;
    public AudioSource musicControllor;
    public GameObject lampLight;

    /// <summary>
    /// Lamp state flipped by Selectbut1; it starts true, so the first press turns the lamp off.
    /// </summary>
    bool isLight=true;

    private void Awake()
    {
    }

    private void Start()
    {
        // The value is set before the listener is added, so this start value does not reach the
        // AudioSource; its volume changes only once the slider moves.
        slider.value = 1;
        slider.onValueChanged.AddListener( (v) =>
        {
            musicControllor.volume = v;
        });
    }
    public void OnClick(GameObject gbutton)
    {
        switch (gbutton.name)
        {
            case "Selectbut1":
                isLight = !isLight;
                PullLampSwitch();
                STCanvas.SetActive(false);
                break;
            case "Selectbut2":
                STCanvas.SetActive(false);
                break;
            case "PhoneBut":
                phoneImg.SetActive(true);
                break;
            case "Chatbut":
                chatImg.SetActive(true);
                break;
            case "SetBut":
                setImg.SetActive(true);
                break;
            case "ReturnBut":
                phoneImg.SetActive(false);
                break;
            case "ReturnBut2":
                FChatImg.SetActive(false);
                break;
            case "ReturnBut3":
                setImg.SetActive(false);
                break;
            case "FChatbut":
                FChatImg.SetActive(true);
                break;
            case "ChatSelectBut1":
                // Both reply buttons expect ChatSystem.index to sit on the first of the two option
                // lines after a Q marker. This one posts the first option, and adding 2 skips both
                // options so the chat resumes after them.
                ChatSystem.instance.AddScrollItem(ChatSystem.instance.MChatPrefab, ChatSystem.instance.textList[ChatSystem.index]);
                ChatSystem.index += 2;
                CSTCanvas.SetActive(false);
                ChatSystem.instance.chatOut = true;
                break;
            case "ChatSelectBut2":
                ChatSystem.instance.AddScrollItem(ChatSystem.instance.MChatPrefab, ChatSystem.instance.textList[ChatSystem.index+1]);
                CSTCanvas.SetActive(false);
                ChatSystem.index += 2;
                ChatSystem.instance.chatOut = true;
                break;
            case "HomeBut":
                // Loads the scene one build index below the active one, the reverse of
                // EnterSenceButton's step.
                SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex - 1);
                break;
            default:
                break;
        }
    }

    void PullLampSwitch()
    {
        if (isLight)
        {
            lampLight.SetActive(true);
        }
        else
        {
            lampLight.SetActive(false);
        }
    }
}
