/*
 * Plays a scripted chat into a scrolling list. The text asset is split into lines, and on a timer
 * each marker line chooses a bubble prefab and its text, a boundary item, or a pause for a
 * two-option reply. The static index is the shared read position, which ButtonController also
 * advances when a reply is picked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatSystem : MonoBehaviour
{
    public  List<string> textList = new List<string>();


    public TextAsset textFile;
    /// <summary>
    /// Static, so it outlives scene reloads; GetTextFile resets it to 0.
    /// </summary>
    public static  int index =0;
    public Transform scrolContent;
    public GameObject FChatPrefab;
    public GameObject MChatPrefab;
    public GameObject boundaryPrefab;
    private Vector2 originSize;
    
    public GameObject CSTCanvas;
    public Text CSTtext1;
    public Text CSTtext2;

    public float chatSpeed;
    public bool chatOut;
    private float nextChatTime;

    public static ChatSystem instance;



    private void Start()
    {
        instance = this;
        chatOut = true;
        GetTextFile(textFile);
        // The content's starting size is the smallest size the list is ever given.
        originSize = scrolContent.GetComponent<RectTransform>().sizeDelta;
    }

    private void Update()
    {
        // Starts a coroutine every chatSpeed while chatOut is true; each one waits chatSpeed before
        // reading index, so one line is added each chatSpeed.
        if (chatOut && Time.time >= nextChatTime)
        {
            nextChatTime = Time.time + chatSpeed;
            StartCoroutine(AddChatList());
        }
    }
    public void AddScrollItem(GameObject go, string str)
    {
        GameObject newItem = Instantiate(go);
        newItem.transform.SetParent(scrolContent);
        newItem.transform.localScale = new Vector3(1, 1, 1);//使用UI界面时由于RectTrasform的存在，scale属性不代表实际缩放
        if (newItem.transform.childCount != 0)
        {
            newItem.GetComponentInChildren<Text>().text = str;
        }

        // Height grows with each child. For example, 5 children with a prefab height of 80 and a
        // cell height of 100 give 5 × 180 = 900, and the content takes that height only if it
        // exceeds the original.
        float height = scrolContent.childCount * (FChatPrefab.GetComponent<RectTransform>().sizeDelta.y + scrolContent.GetComponent<GridLayoutGroup>().cellSize.y);
        if (height <= originSize.y)
        {
            scrolContent.GetComponent<RectTransform>().sizeDelta = originSize;
        }
        else
        {
            scrolContent.GetComponent<RectTransform>().sizeDelta = new Vector2(originSize.x, height);
        }

      
    }

    void GetTextFile(TextAsset textFile)
    {
        textList.Clear();
        index = 0;
        // Splitting on '\n' leaves any '\r' on each line, which is why markers are matched as
        // "F\r" and so on.
        foreach (string s in textFile.text.Split('\n'))
        {
            textList.Add(s);
        }
    }

    IEnumerator AddChatList()
    {
        yield return new WaitForSeconds(chatSpeed);
        if (index < textList.Count)
        {
            switch (textList[index])
            {
                // F and M take the following line as the bubble text and move index past both. B
                // adds an empty boundary item. Q stops the timer and shows the next two lines as
                // options, leaving index on the first of them.
                case "F\r":
                    index++;
                    AddScrollItem(FChatPrefab, textList[index]);
                    index++;
                    break;
                case "M\r":
                    index++;
                    AddScrollItem(MChatPrefab, textList[index]);
                    index++;
                    break;
                case "B\r":
                    index++;
                    AddScrollItem(boundaryPrefab, "");
                    break;
                case "Q\r":
                    chatOut = false;
                    index++;
                    CSTCanvas.SetActive(true);
                    CSTtext1.text = textList[index];
                    CSTtext2.text = textList[index + 1];
                    break;
            }
        }
    }
}
