using UnityEngine;

/// <summary>
/// Shows the talk button while anything stays in this trigger and opens the talk canvas on B.
/// </summary>
[DefaultExecutionOrder(-1)] // reads B before DialogSystem, so the B that closes the talk does not reopen it
public class TalkButton : MonoBehaviour
{
    public GameObject talkCanvas;
    public GameObject talkButton;
    // Start is called before the first frame update
    void Start()
    {

    }
    private void Update()
    {
        if (talkButton.activeSelf && Input.GetKeyDown(KeyCode.B) && !talkCanvas.activeSelf)
        {
            talkCanvas.SetActive(true);
           
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        talkButton.SetActive(true);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        talkButton.SetActive(false);
    }
}
