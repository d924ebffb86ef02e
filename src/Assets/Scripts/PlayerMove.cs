/*
 * Moves the player sideways each physics step from the cross-platform Horizontal axis, easing
 * toward input times speed, keeping x within mapWidth and feeding animator parameters. Any
 * collision or trigger ends the game via GameManager, passing true only when the other object is
 * tagged razzo, which is also told to explode.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerMove : MonoBehaviour
{
    private Rigidbody2D rb;
    private Animator anim;
    private float speed = 10f;
    private float velocityX;
    private Vector2 velocity;
    private float mapWidth = 5f;
    public float smoothTime = 1f;
    public bool cadutaLibera;


    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>(); //prende il corpo rigido in modo tale che simuli forze fisiche
    }

    void FixedUpdate()
    {
        float xInput = CrossPlatformInputManager.GetAxisRaw("Horizontal");
        float xVelocity = xInput * speed;
        // SmoothDamp eases toward the target over roughly smoothTime seconds; velocityX is its
        // rate state and must persist between steps.
        velocity.x = Mathf.SmoothDamp(velocity.x, xVelocity, ref velocityX, smoothTime);

        Vector2 position = rb.position + Vector2.right * velocity.x * Time.fixedDeltaTime;


        // Keeps x on the map; with mapWidth 5, x of 5.3 becomes 5.
        position.x = Mathf.Clamp(position.x, -mapWidth, mapWidth);

        transform.localPosition = position; //muove l'oggetto
        // Each step spent on an edge divides the stored velocity by 1.5, so pushing into the wall
        // decays it.
        if (Mathf.Abs(position.x) == mapWidth) velocity.x /= 1.5f;

        anim.SetFloat("xValue", xInput);
        anim.SetBool("falling", cadutaLibera);

    }
    private void OnCollisionEnter2D(Collision2D collision) //chiamata quando c'è processo di collisione 2D
    {
        if(collision.gameObject.tag== "razzo")
        {
            collision.gameObject.GetComponent<RazzoScript>().Esplodi();
            GameObject.FindObjectOfType<GameManager>().EndGame(true);
        }
        else
            GameObject.FindObjectOfType<GameManager>().EndGame(false);
    }
    private void OnTriggerEnter2D(Collider2D collision) //chiamata quando c'è un trigger con un oggetto
    {
       
        if (collision.gameObject.tag == "razzo")
        {
            GameObject.FindObjectOfType<GameManager>().EndGame(true);
            collision.gameObject.GetComponent<RazzoScript>().Esplodi();
        }
        else
            GameObject.FindObjectOfType<GameManager>().EndGame(false);
    }

    public void setNeutralState()
    {
        CrossPlatformInputManager.SetAxisZero("Horizontal"); 
    }

    public void resetAll()
    {
        transform.position = new Vector3(0f, 6f, -1f);
        rb.position = Vector2.zero;
        // Clearing both values resets SmoothDamp, so movement restarts from rest.
        velocity.x = 0f;
        velocityX = 0f;
    }
}
