/*
 * Handles a click on the talk button by driving the shared DialogSystem singleton the same way its
 * B key does. It opens the talk canvas in place of the select canvas, closes and rewinds at the
 * end of the text, starts the next line once typing is done, or asks the running line to finish.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BButton : MonoBehaviour, IPointerClickHandler
{
    public GameObject talkCanvas;
    public GameObject talkButton;
    public GameObject selectCanvas;
    public void OnPointerClick(PointerEventData eventData)
    {
        if (talkButton.activeSelf && !talkCanvas.activeSelf)
        {
            selectCanvas.SetActive(false);
            talkCanvas.SetActive(true);
        }

        if (DialogSystem.instance.index >= DialogSystem.instance.textList.Count)
        {
            DialogSystem.instance.talkCanvas.SetActive(false);
            DialogSystem.instance.index = 0;
            return;
        }

        if (!DialogSystem.instance.cancelTyping && DialogSystem.instance.textFinished)
        {
            // The coroutine runs on this component, so deactivating this object stops the typing
            // partway.
            StartCoroutine(DialogSystem.instance.GetTexUI());
            return;
        }

        if (!DialogSystem.instance.cancelTyping && !DialogSystem.instance.textFinished)
        {
            DialogSystem.instance.cancelTyping = true;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
