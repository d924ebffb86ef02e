/*
 * Builds the whole game scene from nothing, so that restart can call it again. It first clears
 * Host, then creates objects through Crea and attaches components. It fills the fields of
 * GameManager, the spawner, the menu, login and leaderboard scripts much as the inspector would.
 * Templates and closed panels are created inactive by Pannello, so they stay out of "show" until
 * activated. Audio sources are created once and shared by the menu and login. Five frames run at
 * the end before control returns.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

//la scena del gioco come la carica Unity: oggetti, script e campi collegati come nell'inspector
public static class Scena
{
    public static void Costruisci()
    {
        // Clearing first keeps a restart from leaving a second copy of every object.
        Host.Svuota();

        Transform audio = Crea("Audio").transform;
        // Order matters: suoni[0], ClickButton, is the click sound given to both MenuManager and
        // LogInRegistration, while the menu gets the whole array as volumeGioco.
        AudioSource[] suoni = new[] { "ClickButton", "busScende", "ParacaduteDbUp", "busVa1", "audioVento", "esplosioneRazzo" }
            .Select(nome => Crea(nome, audio).AddComponent<AudioSource>()).ToArray();

        GameObject sfondo = Crea("Sfondo");
        sfondo.AddComponent<Renderer>();
        sfondo.AddComponent<ScrollMap>().speed = 0.5f;

        // The player starts at local (0, 5, -1) under the scene root.
        GameObject player = Crea("Player", null, 0, 5, -1);
        player.tag = "Player";
        player.AddComponent<PlayerMove>().smoothTime = 0.2f;
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        player.AddComponent<Collider2D>();

        //interfaccia
        Transform canvas = Crea("Canvas").transform;
        GameManager gioco = Crea("GameManager").AddComponent<GameManager>();
        gioco.TimeArrivoBus = 2;
        gioco.TimeApriParacadute = 3;
        gioco.busAnim = Crea("Bus").AddComponent<Animator>();
        gioco.nuvoleAnimator = Crea("Nuvole").AddComponent<Animator>();
        gioco.player = player;
        gioco.strisciePlayer = Crea("Strisce", player.transform);
        gioco.punteggioText = Testo("Punteggio", canvas);
        gioco.haiPersoPanel = Pannello("HaiPerso", canvas);
        // The final score and best score texts are children of the inactive HaiPerso panel, so
        // they appear only once that panel is switched on.
        gioco.punteggiotext = Testo("PunteggioFinale", gioco.haiPersoPanel.transform);
        gioco.bestScoretext = Testo("BestScore", gioco.haiPersoPanel.transform);
        gioco.tapToJump = Crea("TapToJump", canvas);
        gioco.scrittamenu = Crea("Titolo", canvas);
        gioco.scrittamenu.AddComponent<Animator>();
        gioco.tutorial = Pannello("Tutorial", canvas);
        gioco.newsPanel = Pannello("News", canvas);
        gioco.startPlayButton = Crea("Play", canvas);
        gioco.leaderboardButton = Crea("Leaderboard", canvas);
        gioco.shopButton = Crea("Shop", canvas);
        gioco.menuButton = Crea("Menu", canvas);

        //blocchi, razzi e i loro pooler
        Transform prefabs = Pannello("Prefabs", null).transform;
        GameObject legno = Blocco("Legno", prefabs), mattoni = Blocco("Mattoni", prefabs), acciaio = Blocco("Acciaio", prefabs);
        GameObject razzo = Crea("Razzo", prefabs);
        razzo.tag = "razzo";
        // The rocket moves at 8, against 5 for the blocks, and its 1 by 2 collider is a trigger.
        razzo.AddComponent<BlockScript>().velocity = 8;
        razzo.AddComponent<RazzoScript>();
        razzo.AddComponent<Animator>();
        Collider2D scia = razzo.AddComponent<Collider2D>();
        scia.size = new Vector2(1, 2);
        scia.isTrigger = true;
        GameObject alert = Crea("Alert", prefabs, 0, -8);
        alert.AddComponent<AlertScript>();
        alert.AddComponent<Animator>();

        BlockSpawner spawner = Crea("BlockSpawner").AddComponent<BlockSpawner>();
        // The spawn point sits 20 units below the spawner. The DestroyBlock trigger, 20 wide, sits
        // at y 15.
        spawner.posizione = Crea("SpawnPoint", spawner.transform, 0, -20).transform;
        // Each pool array holds a single pooler of three copies of its template.
        spawner.woodPooler = new[] { Pooler(legno, spawner) };
        spawner.brickPooler = new[] { Pooler(mattoni, spawner) };
        spawner.steelPooler = new[] { Pooler(acciaio, spawner) };
        spawner.rocketPooler = new[] { Pooler(razzo, spawner) };
        spawner.alertPrefab = alert;

        GameObject cima = Crea("DestroyBlock", null, 0, 15);
        cima.AddComponent<DestroyBlock>();
        Collider2D bordo = cima.AddComponent<Collider2D>();
        bordo.size = new Vector2(20, 1);
        bordo.isTrigger = true;

        Crea("ADS").AddComponent<ADS>();

        //menu, impostazioni e negozio
        MenuManager menu = Crea("MenuManager").AddComponent<MenuManager>();
        menu.impostazioniPanel = Pannello("Impostazioni", canvas);
        menu.bottoneMuta = Crea("Muta", menu.impostazioniPanel.transform);
        menu.bottoneMuta.AddComponent<Image>();
        menu.volumeGioco = suoni;
        menu.clickButton = suoni[0];
        menu.shoppPanel = Pannello("Shop", canvas);
        menu.shoppPanel.AddComponent<IconPreview>().icons = new[] { new Sprite("icona1"), new Sprite("icona2"), new Sprite("icona3") };

        //registrazione e accesso
        LogInRegistration login = Crea("LogInRegistration").AddComponent<LogInRegistration>();
        login.registrPanel = Pannello("RegistrationPanel", canvas);
        // The login script and GameManager share the same News panel.
        login.newsPanel = gioco.newsPanel;
        login.username = Campo("LoginUsername", login.registrPanel.transform);
        login.password = Campo("LoginPassword", login.registrPanel.transform);
        login.rispostaText = Testo("LoginRisposta", login.registrPanel.transform);
        login.clickButton = suoni[0];
        // AccountData lives on the registration panel, and its registrationPanel field points back
        // to that same panel.
        AccountData account = login.registrPanel.AddComponent<AccountData>();
        account.username = Campo("RegUsername", login.registrPanel.transform);
        account.password = Campo("RegPassword", login.registrPanel.transform);
        account.esitoRegistrazione = Testo("RegEsito", login.registrPanel.transform);
        account.timePerAndare = 2;
        account.registrationPanel = login.registrPanel;

        //classifica, con la riga modello disattiva nel contenitore
        ClassificaScript classifica = Crea("ClassificaScript").AddComponent<ClassificaScript>();
        classifica.classifica = Pannello("Classifica", canvas);
        classifica.container = Crea("Container", classifica.classifica.transform);
        // The inactive Riga row under Container is the template with four children: Numero,
        // Dispositivo (an Image), Username and Score.
        classifica.OgettoPrefab = Pannello("Riga", classifica.container.transform);
        classifica.OgettoPrefab.AddComponent<Image>();
        classifica.OgettoPrefab.AddComponent<LayoutElement>();
        Testo("Numero", classifica.OgettoPrefab.transform);
        Crea("Dispositivo", classifica.OgettoPrefab.transform).AddComponent<Image>();
        Testo("Username", classifica.OgettoPrefab.transform);
        Testo("Score", classifica.OgettoPrefab.transform);
        // Three podium sprites and three device sprites, in that order.
        classifica.Podio = new[] { new Sprite("oro"), new Sprite("argento"), new Sprite("bronzo") };
        classifica.Dispositivi = new[] { new Sprite("android"), new Sprite("apple"), new Sprite("computer") };

        for (int frame = 0; frame < 5; frame++)
        {
            Host.Frame(); //i primi frame, prima che il giocatore possa toccare lo schermo
        }
    }

    /// <summary>
    /// A null parent leaves the object at the scene root. The position is set after parenting, so
    /// x, y and z are relative to the parent.
    /// </summary>
    static GameObject Crea(string nome, Transform genitore = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject oggetto = new GameObject(nome);
        oggetto.transform.SetParent(genitore);
        oggetto.transform.localPosition = new Vector3(x, y, z);
        return oggetto;
    }

    static GameObject Pannello(string nome, Transform genitore)
    {
        GameObject pannello = Crea(nome, genitore);
        pannello.SetActive(false);
        return pannello;
    }

    static Text Testo(string nome, Transform genitore) => Crea(nome, genitore).AddComponent<Text>();

    static InputField Campo(string nome, Transform genitore) => Crea(nome, genitore).AddComponent<InputField>();

    //un muro largo 6 con il varco sul lato che lascia libero il giro
    static GameObject Blocco(string nome, Transform genitore)
    {
        GameObject blocco = Crea(nome, genitore);
        blocco.AddComponent<BlockScript>().velocity = 5;
        Collider2D muro = blocco.AddComponent<Collider2D>();
        muro.size = new Vector2(6, 1);
        muro.offset = new Vector2(-2, 0);
        return blocco;
    }

    static ObjectPooler Pooler(GameObject prefab, BlockSpawner spawner)
    {
        // Pooler objects are named after their template, such as PoolerLegno, and sit under the
        // spawner.
        ObjectPooler pooler = Crea("Pooler" + prefab.name, spawner.transform).AddComponent<ObjectPooler>();
        pooler.poolGameObject = prefab;
        pooler.pooledAmmount = 3;
        return pooler;
    }
}
