/*
 * Moves the player sideways from keyboard input through its Rigidbody2D, flips the sprite toward
 * the direction of travel, and plays the walk clip through MusicControllor while a move key is
 * held. An open talk or phone panel blocks walking. Touching an object named Collider silences the
 * walk sound and sets sideCanMove false, which holds the walk animation still; leaving it restores
 * both.
 */
using UnityEngine;

public class Player_Walk : MonoBehaviour
{
    public Rigidbody2D rb;
    public Collider2D coll;
    public Animator anim;
    public float speed;
    public bool sideCanMove;
    public GameObject talkCanvas;
    public GameObject phonePanel;

    /// <summary>
    /// Set in Start; TouchButton reads talkCanvas, phonePanel and sideCanMove through it.
    /// </summary>
    public static Player_Walk instance;


    void Start()
    {
         instance = this;
        rb = GetComponent<Rigidbody2D>();
        coll = GetComponent<Collider2D>();
        anim = GetComponent<Animator>();
        sideCanMove = true;
    }

    void Update()
    {
        if(!talkCanvas.activeSelf && !phonePanel.activeSelf)
         Move();
        else
        {
            // Blocked: the player stops and the walk sound with it, as key release is not read here.
            rb.velocity = new Vector2(0, rb.velocity.y);
            MusicControllor.instance.StopBGM();
        }
    }

    private void FixedUpdate()
    {
        SwitchAnim();
    }

    void Move()
    {
        //水平方向移动
        float hor = Input.GetAxisRaw("Horizontal");
        rb.velocity = new Vector2(hor * speed, rb.velocity.y);
        //角色翻面
        if (hor != 0)
        {
            // GetAxisRaw gives hor as -1, 0 or 1 from keys, so the x scale becomes -1 or 1; 0 is
            // skipped so the facing holds when idle.
            transform.localScale = new Vector3(hor, 1, 1);
        }

        if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.D)|| Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            MusicControllor.instance.PlayBGM("walk");
          
        }
        if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.D)|| Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.LeftArrow))
        {
            MusicControllor.instance.StopBGM();
        }
    }
    public void SwitchAnim()
    {
        if (sideCanMove)
        {
            anim.SetFloat("move", Mathf.Abs(rb.velocity.x));
        }
        else
        {
            anim.SetFloat("move", 0);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
      if(collision.name == "Collider")
        {
            MusicControllor.instance.StopBGM();
            sideCanMove = false;
        }
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.name == "Collider")
        {
            // Stopped every frame while inside, so a walk key pressed there, which plays the clip,
            // is silenced again.
            MusicControllor.instance.StopBGM();
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.name == "Collider")
        {
            MusicControllor.instance.PlayBGM("walk");
            sideCanMove = true;
        }
    }

   
}
