using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{

    public Text punteggioText; 
    public float punteggio;
    /// <summary>
    /// antiCheat is never reset in this class. It keeps accumulating across runs while punteggio
    /// restarts at 0.
    /// </summary>
    float antiCheat;

    public Animator busAnim; //animatore del bus
    public GameObject player; //gameobject del player
    public Animator nuvoleAnimator; //animatore delle nuvole


    ScrollMap muoviSfondo;
    BlockSpawner spawner;

    public GameObject haiPersoPanel;

    public Text punteggiotext;

    public bool avviaGioco; //fare avviare il tutto
    public bool avviaPunteggio; //avviare il calcolo del punteggio

    public float TimeApriParacadute; //tempo per cui bisogna tenere premuto l'input per aprire il paracadute
    public float ApriParaTime;
    public float TimeArrivoBus; // tempo per cui il bus deve arrivare mentre l'animazione idle è partita
    public float ArrivoBusCount;
    public GameObject strisciePlayer; //striscie durante l'apertura del paracadute
    public GameObject tapToJump;
    public GameObject scrittamenu;
    public Text bestScoretext;
    public bool CollisioneRazzo;
    public float SecRazzEsplos;

    //global sources
    AudioSource clickButton;
    AudioSource busScende;
    AudioSource apriParacadute;
    AudioSource busArrivaSource;
    AudioSource ventoArriva;

    public bool _apriParacad;
    public bool _busScendi;
    public bool _costruzioni;
    public bool avviaMovimentoBus;
    public bool _busArrivaSource;
    ADS unityads;

    /// <summary>
    /// The GameObject.Find lookups need active objects with exactly these names in the scene.
    /// </summary>
    private void Start()
    {
        classifica = FindObjectOfType<ClassificaScript>();

        // The tutorial is shown until the "tutorial" key has been written once.
        if (PlayerPrefs.HasKey("tutorial"))
        {
            tutorial.SetActive(false);
        }
        else
        {
            tutorial.SetActive(true); 
            
        }

        unityads = FindObjectOfType<ADS>();

        clickButton = GameObject.Find("ClickButton").GetComponent<AudioSource>();

        busScende = GameObject.Find("busScende").GetComponent<AudioSource>();

        apriParacadute = GameObject.Find("ParacaduteDbUp").GetComponent<AudioSource>();

        busArrivaSource = GameObject.Find("busVa1").GetComponent<AudioSource>();

        ventoArriva = GameObject.Find("audioVento").GetComponent<AudioSource>();

        ApriParaTime = TimeApriParacadute;
        punteggio = 0;
        avviaGioco = true;
        avviaPunteggio = false;
        muoviSfondo = FindObjectOfType<ScrollMap>();
        spawner = FindObjectOfType<BlockSpawner>();
        player.SetActive(false); //disattivare il player inizialmente
        ArrivoBusCount = TimeArrivoBus; //tempo in cui il bus deve arrivare 
    }

    private void Update()
    {
        // Run sequence: the bus arrives for TimeArrivoBus seconds, then descends. The parachute
        // opens TimeApriParacadute seconds after that.
        if(avviaMovimentoBus == true) //se è fase di gioco
        {
            if (ArrivoBusCount > 0) //tempo di attesa dell'arrivo del bus durante l'animazione idle
            {

                // These flags make each sound play once per run. PlayGame and RigiocaSubito clear
                // them.
                if(_busArrivaSource == false)
                {
                    busArrivaSource.Play();
                    _busArrivaSource = true;
                }
                
                busAnim.Play("BusArriva"); //anima bus come se stesse arrivando con un clip animazione busArriva 
                ArrivoBusCount -= Time.deltaTime;
            }
            else
            { //altrimenti animali scendere
                busArrivaSource.Stop();

                if (_busScendi == false)
                {
                    
                    busScende.Play();
                    _busScendi = true;
                }

                busAnim.Play("BusFly"); // anima bus scendere
                nuvoleAnimator.SetBool("parti", true); //anima nuvole
                             
                if (playerBool == false)
                {
                    player.SetActive(true);
                    playerBool = true; 
                }

                
                // Scrolling, spawning and scoring only start once the bus has finished arriving.
                muoviSfondo.parti = true; //muovi lo sfondo

                spawner.parti = true;

                avviaPunteggio = true; //avvia punteggio



                if (ApriParaTime > 0)
                {
                    strisciePlayer.SetActive(false);
                    ApriParaTime -= Time.deltaTime;

                }

                else
                {
                    if (_apriParacad == false)
                    {
                        apriParacadute.Play();
                        ventoArriva.Play();
                        _apriParacad = true;

                    }

                    if(_costruzioni == false)
                    {
                        _costruzioni = true;
                    }

                    player.GetComponent<Animator>().SetBool("falling", true);
                    strisciePlayer.SetActive(true);
                }


                
            }
            
        }

        if (avviaPunteggio == true) //se il punteggio è in calcolo
        {
            // The score is the seconds elapsed since the descent began, shown truncated to an
            // integer.
            punteggio += Time.deltaTime; //aggiungilo al punteggio
            antiCheat += Time.deltaTime; //parametro anticheat

            punteggioText.text = ((int)punteggio).ToString(); //scrivilo sulla scena di gioco


        }


        // A rocket hit ends the run in two steps. EndGame(true) starts a 0.5 s delay, and this
        // branch then calls EndGame(false) for the real end.
        if (CollisioneRazzo == true) //se il giocatore viene colpito da un razzo, aspetta 0.5 s per distruggere tutto
        {

            if (SecRazzEsplos > 0)
            {
                SecRazzEsplos -= Time.deltaTime;
            }
            else
            {
                CollisioneRazzo = false;
                // CollisioneRazzo is already false here, so this call takes the end-of-run branch.
                EndGame(CollisioneRazzo);
            }

        }




    }

    /// <summary>
    /// The steps above the if run on both calls, including the delayed first call after a rocket
    /// hit.
    /// </summary>
    public void EndGame(bool collisioneRazzo) //funzione da chiamarea al death del player
    {
        AlertScript[] s = FindObjectsOfType<AlertScript>();
        foreach (AlertScript a in s)
        {
            a.Distruggi();
        }
        

        player.SetActive(false); //disattiva il player
       
        avviaMovimentoBus = false;
        ventoArriva.Stop();
        player.GetComponent<PlayerMove>().resetAll(); //resetta tutto come impostazione iniziale

        if (collisioneRazzo == true)
        {
            SecRazzEsplos = 0.5f;
            CollisioneRazzo = true;
        }
        else
        {
        // The int range gives 0 to 9, so only 0, 1 and 2 pass.
        if (Random.Range(0, 10) < 2.5) //30 per cento di chance che parta un video
            {
                unityads.PlayAds();
            }

        avviaGioco = false; //fa terminare il gioco
        
                spawner.TogliTuttiGliOgetti(); //toglie tutti gli ogetti attivi al momento della chiamata di end game

        

        haiPersoPanel.SetActive(true); //attiva il pannello del ritenta 

        punteggioText.text = string.Empty; //resetta il punteggio sullo schermo di gioco

        punteggiotext.text = ((int)punteggio).ToString(); //mostra il punteggio nel pannello del basta ritenta 



        // A run whose score is at least 100 above antiCheat is neither saved nor uploaded.
        if (antiCheat + 100 <= punteggio) //se un giocatore attua cheat che aumentano di 100 il punteggio rispetto al tempo di gioco
        {
            Debug.Log("hai usato i cheat");
        }
        else
        {
            // The record must be written first because inviaPunteggio reads it back from
            // PlayerPrefs.
            if (punteggio > PlayerPrefs.GetFloat("record")) //se il punteggio è effettivamente maggiore del record attuale e aumentato da un gioco valido (non cheat)
            {

                    PlayerPrefs.SetFloat("record", punteggio); //metti fisicamente nelle playerprefs il record
                classifica.inviaPunteggio();
            }

                Debug.Log("punteggio reale");

        }


        bestScoretext.text =((int)(PlayerPrefs.GetFloat("record"))).ToString(); //scrivi il tuo record su schermo
        spawner.parti = false; //ferma la produzione dei blocchi

        avviaPunteggio = false; //ferma il calcolo del punteggio

        player.SetActive(false); //disattiva il player
        }
    }



    /// <summary>
    /// The menu buttons are hidden even when the game does not start, for example with no stored
    /// login.
    /// </summary>
    public void StartGame() //funzione chimata alla pressione del play game per effettivamente iniziare la classica scena di gioco
    {

        startPlayButton.SetActive(false);
        menuButton.SetActive(false);
        shopButton.SetActive(false);

        if (avviaGioco== true && PlayerPrefs.HasKey("login"))
        {

            

            // On the first press after install this only closes the tutorial and marks it seen.
            // The bus starts on the next press.
            if (PlayerPrefs.HasKey("tutorial"))
            {
                tapToJump.SetActive(false);
                leaderboardButton.SetActive(false);
                scrittamenu.GetComponent<Animator>().Play("TitoloSu"); //anima titolo su per fare spazio alla classifica
                avviaMovimentoBus = true;
            }
            else
            {

                tutorial.SetActive(false);
                PlayerPrefs.SetInt("tutorial", 1);
            }



        }
    }

    public void ChiudiTutorial()
    {
        tutorial.SetActive(false);
        PlayerPrefs.SetInt("tutorial", 1);
    }

    public void ChiudiNews()
    {
        newsPanel.SetActive(false);
    }

    /// <summary>
    /// Same reset as PlayGame, but it skips the menu, title animation and click sound and goes
    /// straight to StartGame.
    /// </summary>
    public void RigiocaSubito()
    {

        playerBool = false;
        // Player start position for a new run, matching PlayGame.
        player.transform.position = new Vector3(0, 5f, -1f);
        spawner.resetGame();

        ArrivoBusCount = TimeArrivoBus;

        // The bus stays idle here. StartGame decides whether the run begins.
        avviaMovimentoBus = false;

        punteggio = 0;

        _apriParacad = false;
        _costruzioni = false;
        _busScendi = false;
        _busArrivaSource = false;

        busAnim.Play("busidle");
        nuvoleAnimator.SetBool("parti", false);
        busAnim.SetBool("parti", false);
        CollisioneRazzo = false;
        haiPersoPanel.SetActive(false); 
        muoviSfondo.parti = false;
        punteggioText.text = string.Empty;
        punteggio = 0;
        avviaGioco = true;
        ApriParaTime = TimeApriParacadute;
        StartGame();

    }

    public GameObject tutorial;
    public bool playerBool;

    private ClassificaScript classifica;

    public void PlayGame()
    {
        playerBool = false;
        player.transform.position = new Vector3(0, 5f, -1f);
        spawner.resetGame();

        ArrivoBusCount = TimeArrivoBus;

        avviaMovimentoBus = false;

        punteggio = 0;

        _apriParacad = false;
        _costruzioni = false;
        _busScendi = false;
        _busArrivaSource = false;


        clickButton.Play(); //suono di click

        busAnim.Play("busidle");
        nuvoleAnimator.SetBool("parti", false);
        busAnim.SetBool("parti", false);
        CollisioneRazzo = false;
        scrittamenu.GetComponent<Animator>().Play("animTitolo");
        haiPersoPanel.SetActive(false);

        muoviSfondo.parti = false;

        punteggioText.text = string.Empty;
        punteggio = 0;
        avviaGioco = true;
        ApriParaTime = TimeApriParacadute;
        tapToJump.SetActive(true);

        startPlayButton.SetActive(true);
        menuButton.SetActive(true);
        shopButton.SetActive(true);
        leaderboardButton.SetActive(true);

    }
    public GameObject startPlayButton;
    public GameObject leaderboardButton;
    public GameObject shopButton;
    public GameObject menuButton;
    public GameObject newsPanel;
}
