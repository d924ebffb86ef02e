using UnityEngine;

public class RazzoScript : MonoBehaviour
{
    private AudioSource esplosioneRazzo;
    private AlertScript[] alert;
    private Animator myanim;
    public bool avviaSuono;
    private bool avviaAnimazioneAlert;

    // Start is called before the first frame update
    void Start()
    {
        // Needs a scene object named esplosioneRazzo that has an AudioSource.
        esplosioneRazzo = GameObject.Find("esplosioneRazzo").GetComponent<AudioSource>(); //suono esplosione
        myanim = GetComponent<Animator>(); //prendo animazioni oggetto
        alert = FindObjectsOfType<AlertScript>(); //prendo tutti gli script per l'alert
    }

    void OnEnable() //il pooler riusa il razzo: nuovo lancio, nuovi alert
    {
        alert = FindObjectsOfType<AlertScript>();
        // Clearing both flags lets a reused rocket show the alert and play the sound again.
        avviaAnimazioneAlert = false;
        avviaSuono = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs once per launch, on the first frame the rocket is at y -13 or higher.
        if (this.transform.position.y >= -13 && !avviaAnimazioneAlert)
        {
            cambiaAnimazioneAlert();
            avviaAnimazioneAlert = true;

        }


    }

    public void Esplodi()
    {
        myanim.SetBool("esplodi", true); //attiva animazione esplosione
        // The sound plays once per activation even when several contacts call Esplodi.
        if (!avviaSuono) {
            esplosioneRazzo.Play(); //avvia suono, che è stato preso precedentemente
            avviaSuono = true;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            Debug.Log("collisione player");
        }
    }
    public void cambiaAnimazioneAlert() { //cambio immagine in alert al momento del lancio del razzo
        foreach (AlertScript a in alert)
        {
            a.CambiaAnimazione();
        }
    }


}
