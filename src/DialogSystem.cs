/*
 * Types dialogue lines one character at a time, with marker lines that swap the speaker portrait.
 * Entering a trigger whose name matches a text asset loads that asset into textList. A B press, or
 * a click through BButton, closes the box at the end, starts the next line, or sets cancelTyping
 * so the running coroutine shows the whole line at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogSystem : MonoBehaviour
{
    public  List<string> textList = new List<string>();
    [Header("文本组件")]
    public List<TextAsset> textFiles = new List<TextAsset>();
    [Header("UI组件")]
    public GameObject talkCanvas;
    public Text dialogText;
    public float textSpeed;
    public Image faceImg;
    public Sprite face1, face2, face3;
    public GameObject selectCanvas;
    public Text ST1, ST2;

    public int index;
    
    public  bool cancelTyping;
    /// <summary>
    /// Starts true so the first B press starts a line rather than cancelling one.
    /// </summary>
    public bool textFinished = true;

    public static DialogSystem instance;
    private void Awake()
    {
        instance = this;
    }
    private void OnEnable()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.B))
        { 
            if(index >= textList.Count)
            {
                selectCanvas.SetActive(false);
                talkCanvas.SetActive(false);
                index = 0; 
                return;
            }

            if (!cancelTyping && textFinished)
            {
                StartCoroutine(GetTexUI());
                return;
            }

            if (!cancelTyping && !textFinished)
            {
                cancelTyping = true;
            }

        }

    }
    /// <summary>
    /// 读取文本文件进入集合
    /// </summary>
    /// <param name="textFile">文本文件</param>
    public void GetTextFile(TextAsset textFile)
    {
        textList.Clear();
        index = 0;
        foreach (string s in textFile.text.Split('\n'))
        {
            textList.Add(s);
        }
    }

    /// <summary>
    /// 执行打印对话
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetTexUI()
    {
        textFinished = false;
        dialogText.text = "";

        // C, A and D marker lines, which keep the trailing \r from the split, only set the
        // portrait and step index to the spoken line that follows.
        switch (textList[index])
        {
            case "C\r":
                faceImg.sprite = face1;
                index++;
                break;
            case "A\r":
                faceImg.sprite = face2;
                index++;
                break;
            case "D\r":
                faceImg.sprite = face3;
                index++;
                break;

        }

        if (textList[index].Contains("?"))
        {
            selectCanvas.SetActive(true);
        }

        // Length-1 leaves off the last character, the '\r' kept by the split. For example, "Hi\r"
        // types H and then i, waiting textSpeed after each.
        for (int i = 0; i < textList[index].Length-1; i++)
        {
            if (!cancelTyping)
            {
                dialogText.text += textList[index][i].ToString();
                yield return new WaitForSeconds(textSpeed);
            }
            else
            {
                break;
            }
        }

        if (cancelTyping)
        {
            // A cancelled line is shown whole, and the flag is cleared so the next line types
            // normally.
            dialogText.text = textList[index];
            cancelTyping = false;
        }

        textFinished = true;
        // index moves past the spoken line only when the coroutine ends, so a B press during
        // typing reaches the cancel branch instead of starting a new line.
        index++;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        foreach (var item in textFiles)
        {
            if (collision.name == item.name)
            {
                GetTextFile(item);
            }
        }
    }
}
