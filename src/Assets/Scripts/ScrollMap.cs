using UnityEngine;

public class ScrollMap : MonoBehaviour
{
    public float speed;
    public Renderer rend;
    public bool parti;


    // Start is called before the first frame update
    void Start()
    {
        rend = GetComponent<Renderer>(); 
    }

    // Update is called once per frame
    void Update()
    {
        if (parti == true)
        {
            // Offset is total elapsed time times speed, e.g. speed 0.1 at 20 s gives 2.
            Vector2 offset = new Vector2(0, Time.time * speed);
            rend.material.mainTextureOffset = offset;
        }

    }
}
