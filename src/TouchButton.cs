using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen move button; speed's sign sets the direction.
/// </summary>
public class TouchButton : MonoBehaviour, IPointerDownHandler,IPointerUpHandler
{
    public bool isDown;
    public float speed;
    public GameObject player;
    public void OnPointerDown(PointerEventData eventData)
    {
        isDown = true;
        MusicControllor.instance.PlayBGM("walk");
        
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        isDown = false;
        MusicControllor.instance.StopBGM();
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
        if (isDown)
        {
            // Movement uses Translate, not the Rigidbody; it, the facing and the walk animation are
            // blocked by the same panels as keyboard walking.
            if (Player_Walk.instance.talkCanvas.activeSelf || Player_Walk.instance.phonePanel.activeSelf)
                return;
            player.transform.Translate(speed * Time.deltaTime, 0, 0);  //right
                                                                           //角色翻面
            if (speed != 0)
            {
                // speed / |speed| gives ±1 to face the direction of travel; the zero check avoids
                // dividing by zero.
                player.transform.localScale = new Vector3(speed / Mathf.Abs(speed), 1, 1);
            }
            if (Player_Walk.instance.sideCanMove)
                player.GetComponent<Animator>().SetFloat("move", 1);
        }
    }
}
