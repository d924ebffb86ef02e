using UnityEngine;

public class AlertScript : MonoBehaviour
{
    Animator myAnim;
    float timer;
    bool avviaTimer;

    // Start is called before the first frame update
    void Start()
    {
        // Lifetime of the alert, in seconds, once CambiaAnimazione has started the countdown.
        timer = 0.75f;
        myAnim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if(avviaTimer == true)
        {
            if(timer > 0)
            {
                timer -= Time.deltaTime;
            }
            else
            {
                Distruggi();
            }
        }
    }

    /// <summary>
    /// Switches to the second alert animation and destroys the alert 0.75 s later.
    /// </summary>
    public void CambiaAnimazione()
    {
        myAnim.Play("AlertAnim2");
        avviaTimer = true;
    }

    public void Distruggi()
    {
        Destroy(this.gameObject);
    }
}
