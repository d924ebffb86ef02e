/*
 * Plays the game end to end through the same text commands the console program reads, each test
 * against its own in-memory game server. The constructor picks a free loopback port, starts a
 * Server there and points GAME_SERVER at it, so every WWW request reaches that server whatever
 * host its URL names; it also clears PlayerPrefs and runs axis 0. Tests drive the game with
 * Esegui, read the screen through Riga, and call the server directly with Posta and Classifica to
 * create accounts, post scores or read the leaderboard. Parallel runs are turned off because the
 * scene, PlayerPrefs, the current culture and the environment variable are all process-wide.
 * Dispose stops the server and sets the culture back to invariant.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//ogni test: un server nuovo su una porta libera, PlayerPrefs vuote, la scena e i comandi dell'esempio
public class GiocoTest : IDisposable
{
    /// <summary>
    /// Scheme and host here never matter: WWW keeps only the path from the first slash after "://",
    /// so a request goes to GAME_SERVER + "/fallroyale/1.0.5/&lt;page&gt;", and the Server looks
    /// only at the last segment, such as "registratiSeason.php".
    /// </summary>
    const string Sito = "https://game-server.example/fallroyale/1.0.5/";
    readonly Server server;

    public GiocoTest()
    {
        // Port 0 lets the system choose an unused port; the listener is stopped at once so the
        // Server's HttpListener can bind that same port.
        TcpListener libera = new TcpListener(IPAddress.Loopback, 0);
        libera.Start();
        int porta = ((IPEndPoint)libera.LocalEndpoint).Port;
        libera.Stop();
        server = new Server(porta);
        server.Start();
        // Set again in every test, so WWW calls reach this test's server and not the one an
        // earlier test stopped.
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + porta);
        // PlayerPrefs is a static in-memory store shared by all tests; clearing it stops a saved
        // login, record or season from carrying over.
        PlayerPrefs.DeleteAll();
        Esegui("axis 0");
    }

    public void Dispose()
    {
        server.Stop();
        // Virgola changes the current culture for the thread; without this reset, later tests
        // would format and parse floats with a comma.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    //un telefono con la virgola decimale
    static void Virgola()
    {
        // Cloned from invariant so only the separators change: 42.5f.ToString() then gives "42,5",
        // and float.Parse expects a comma.
        CultureInfo virgola = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        virgola.NumberFormat.NumberDecimalSeparator = ",";
        virgola.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = virgola;
    }

    static void Esegui(params string[] comandi)
    {
        foreach (string comando in comandi)
        {
            // Each command's output is thrown away; tests read state afterwards through Riga or
            // from the objects themselves.
            Comandi.Esegui(comando);
        }
    }

    //la riga dello schermo di un oggetto attivo, null se non si vede
    static string Riga(string nome) => Comandi.Esegui("show").Split('\n').Select(r => r.Trim()).FirstOrDefault(r => r.StartsWith(nome + " ("));

    /// <summary>
    /// "segreto" is seven characters, over the six-character minimum checked in Registrazione;
    /// waiting 2.1 s covers both the reply (seen after 0.1 s) and the panel closing (gone after a
    /// further 2 s).
    /// </summary>
    static void Registrati(string usern, string password = "segreto") => Esegui("type RegUsername " + usern, "type RegPassword " + password, "click AccountData.Registrazione", "wait 2.1");

    /// <summary>
    /// Two clicks: with a login the first only closes the tutorial and the second starts the run,
    /// as UnaPartitaConIlPlayerGuidato shows.
    /// </summary>
    static void Partita() => Esegui("click GameManager.StartGame", "click GameManager.StartGame");

    /// <summary>
    /// The password is always "segreto", matching Registrati's default. punteggio is formatted with
    /// the current culture while the server parses it as invariant, so this must run before
    /// Virgola: "42,5" would be read as 425.
    /// </summary>
    static string Posta(string pagina, string usern, string dispositivo, float punteggio)
    {
        WWWForm form = new WWWForm();
        form.AddField("usern", usern);
        form.AddField("password", "segreto");
        form.AddField("dispositivo", dispositivo);
        form.AddField("punteggio", punteggio.ToString());
        return new WWW(Sito + pagina, form).text;
    }

    /// <summary>
    /// A GET sends no fields; the server only needs the current season, and answers with its rows
    /// sorted by score, best first.
    /// </summary>
    static string Classifica() => new WWW(Sito + "ottieniClassificaSeason.php").text;

    [Fact]
    public void Registrazione()
    {
        Esegui("restart");
        Assert.NotNull(Riga("RegistrationPanel"));
        Assert.NotNull(Riga("Tutorial"));
        // Three refusals: a two-letter name, a four-letter password, and then an empty name with a
        // valid password, which also gets the password message.
        Esegui("type RegUsername ab", "type RegPassword segreto", "click AccountData.Registrazione");
        Assert.Contains("username must be at least 3 character", Riga("RegEsito"));
        Esegui("type RegUsername mario", "type RegPassword abcd", "click AccountData.Registrazione");
        Assert.Contains("password must be at least 6 character", Riga("RegEsito"));
        Esegui("type RegUsername", "type RegPassword segreto", "click AccountData.Registrazione");
        Assert.Contains("password must be at least 6 character", Riga("RegEsito"));

        // Only the username changes; RegPassword still holds "segreto" from the step above.
        Esegui("type RegUsername mario", "click AccountData.Registrazione", "wait 0.1");
        Assert.Contains("successful registration", Riga("RegEsito"));
        // The saved login is the username and the password joined by '|'.
        Assert.Equal("mario|segreto", PlayerPrefs.GetString("login"));
        Assert.NotNull(Riga("News"));
        // Together with the 0.1 s already waited, the panel is gone 2.1 s after the click.
        Esegui("wait 2");
        Assert.Null(Riga("RegistrationPanel"));

        // The server keeps mario across the game's restart, so the same name from a device with no
        // saved login is refused.
        PlayerPrefs.DeleteAll(); //un altro telefono
        Esegui("restart", "type RegUsername mario", "type RegPassword segreto", "click AccountData.Registrazione", "wait 0.1");
        Assert.Contains("username already exist", Riga("RegEsito"));
    }

    [Fact]
    public void SenzaServerNessunaConnessione()
    {
        Esegui("restart");
        // Stopped after restart and before any request: WWW turns the refused connection into
        // empty text, which the game shows as "no connection..." in both panels, saving no login.
        server.Stop();
        Esegui("type RegUsername mario", "type RegPassword segreto", "click AccountData.Registrazione");
        Esegui("type LoginUsername mario", "type LoginPassword segreto", "click LogInRegistration.logInAnotherAccount", "wait 0.1");
        Assert.Contains("no connection...", Riga("RegEsito"));
        Assert.Contains("no connection...", Riga("LoginRisposta"));
        Assert.False(PlayerPrefs.HasKey("login"));
    }

    [Fact]
    public void AccessoSalvatoEStagioneNuova()
    {
        Esegui("restart");
        // The saved login becomes "mario|segre|to"; the restart below still skips registration, so
        // the part after the first bar is kept whole as the password.
        Registrati("mario", "segre|to"); //una password con la barra
        // A local record of 12 survives a restart in the same season, then drops to 0 once the
        // server reports season 2, and the new season is saved.
        PlayerPrefs.SetFloat("record", 12);
        Esegui("restart");
        Assert.Null(Riga("RegistrationPanel"));
        Assert.Null(Riga("News"));
        Assert.Equal(12, PlayerPrefs.GetFloat("record"));

        // Only the server changes: loginSeason.php now answers "LOGGED|2".
        server.Season = 2;
        Esegui("restart");
        Assert.NotNull(Riga("News"));
        Assert.Equal(0, PlayerPrefs.GetFloat("record"));
        Assert.Equal(2, PlayerPrefs.GetInt("season"));
    }

    [Fact]
    public void AccessoConUnAltroAccount()
    {
        // luigi has a record of 42.5 for the current season before the game starts; the empty
        // dispositivo of the score post does no harm because the server stores it only at
        // registration.
        Posta("registratiSeason.php", "luigi", "Android", 0);
        Posta("InsertPunteggioSeason.php", "luigi", "", 42.5f);
        // From here on the game formats and parses floats with a comma, while the server still
        // answers "luigi|42.5"; the record must still come out as 42.5.
        Virgola();
        // A wrong password gets just "|" from loginAnotherAccount.php, which the game shows as
        // wrong username or password, saving no login.
        Esegui("restart", "type LoginUsername luigi", "type LoginPassword sbagliata", "click LogInRegistration.logInAnotherAccount", "wait 0.1");
        Assert.Contains("wrong username or password", Riga("LoginRisposta"));
        Assert.False(PlayerPrefs.HasKey("login"));

        Esegui("type LoginPassword segreto", "click LogInRegistration.logInAnotherAccount", "wait 0.1");
        Assert.Contains("succesful login", Riga("LoginRisposta"));
        Assert.Equal(42.5f, PlayerPrefs.GetFloat("record"));
        Assert.Equal("luigi|segreto", PlayerPrefs.GetString("login"));
    }

    [Fact]
    public void SenzaAccessoStartGameNascondeSoloIBottoni()
    {
        // Without a login, even 3 s after the click, the tutorial stays, no player appears and the
        // bus has not started arriving.
        Esegui("restart", "click GameManager.StartGame", "wait 3");
        Assert.Null(Riga("Play"));
        Assert.Null(Riga("Menu"));
        Assert.NotNull(Riga("Tutorial"));
        Assert.Null(Riga("Player"));
        Assert.DoesNotContain("BusArriva", Riga("Bus"));
    }

    [Fact]
    public void UnaPartitaConIlPlayerGuidato()
    {
        Esegui("restart");
        Registrati("mario");
        // With a login the first click closes the tutorial and the second starts the run.
        Esegui("click GameManager.StartGame");
        Assert.Null(Riga("Tutorial"));
        Esegui("click GameManager.StartGame", "wait 1");
        // Timed from the second click: at 1 s the bus is arriving with no player yet; at 2.1 s the
        // bus flies, the player is at x 0, y 5 and the background has scrolled.
        Assert.Contains("BusArriva", Riga("Bus"));
        Assert.Null(Riga("Player"));
        Esegui("wait 1.1");
        Assert.Contains("BusFly", Riga("Bus"));
        Assert.StartsWith("Player (0, 5", Riga("Player"));
        Assert.DoesNotContain("offset (0, 0)", Riga("Sfondo"));
        Esegui("wait 1");
        // At 3.1 s the score reads 1 and there are no stripes; by 5.1 s the player is falling and
        // the stripes show.
        Assert.Contains("\"1\"", Riga("Punteggio"));
        Assert.Null(Riga("Strisce"));
        Esegui("wait 2");
        Assert.Contains("falling=True", Riga("Player"));
        Assert.NotNull(Riga("Strisce"));

        Transform player = GameObject.Find("Player").transform;
        List<float> posizioni = new List<float>();
        // 80 waits of 0.02 s per direction: at the end of axis 1 (posizioni[79]) the player is at
        // x 5, after axis -1 at -5, and no sample leaves [-5, 5].
        foreach (string comando in new[] { "axis 1", "axis -1" })
        {
            Esegui(comando);
            for (int frame = 0; frame < 80; frame++)
            {
                Esegui("wait 0.02");
                posizioni.Add(player.position.x);
            }
        }
        Assert.Equal(5, posizioni[79]);
        Assert.Equal(-5, posizioni.Last());
        Assert.All(posizioni, x => Assert.InRange(x, -5, 5));
    }

    [Fact]
    public void OstacoliPerDifficoltaRazziEPool()
    {
        Esegui("restart");
        UnityEngine.Object.FindObjectOfType<BlockSpawner>().parti = true; //come fa il GameManager alla caduta
        HashSet<BlockScript> blocchi = new HashSet<BlockScript>();
        HashSet<float> giri = new HashSet<float>();
        // 1950 waits of 0.02 s make 39 s of game time; only three distinct BlockScript objects
        // ever appear, all clones of Legno, with x scale both 1 and -1.
        for (int frame = 0; frame < 1950; frame++)
        {
            Esegui("wait 0.02");
            foreach (BlockScript b in UnityEngine.Object.FindObjectsOfType<BlockScript>())
            {
                blocchi.Add(b);
                giri.Add(b.transform.localScale.x);
            }
        }
        Assert.Equal(3, blocchi.Count); //tornano al pool arrivati in cima
        Assert.Equal(new HashSet<float> { 1, -1 }, giri);
        Assert.All(blocchi, b => Assert.Equal("Legno(Clone)", b.gameObject.name));

        // At 39.7 s a rocket clone and its alert are active, the alert at x 0, y -8; at 40.7 s the
        // alert plays AlertAnim2 and at 41.7 s it is gone.
        Esegui("wait 0.7");
        Assert.NotNull(Riga("Razzo(Clone)"));
        Assert.StartsWith("Alert(Clone) (0, -8", Riga("Alert(Clone)"));
        Esegui("wait 1");
        Assert.Contains("AlertAnim2", Riga("Alert(Clone)"));
        Esegui("wait 1");
        Assert.Null(Riga("Alert(Clone)"));

        // By 49.7 s Mattoni have replaced Legno, and by 89.7 s Acciaio have replaced Mattoni.
        Esegui("wait 8");
        Assert.NotNull(Riga("Mattoni(Clone)"));
        Assert.Null(Riga("Legno(Clone)"));
        Esegui("wait 40");
        Assert.NotNull(Riga("Acciaio(Clone)"));
        Assert.Null(Riga("Mattoni(Clone)"));
        Esegui("wait 15");
        Assert.Null(Riga("Alert(Clone)")); //anche il secondo razzo, riusato dal pool, toglie il suo alert
    }

    [Fact]
    public void FinePartitaSuUnBlocco()
    {
        // The whole run uses the comma culture; after 10 s the player has hit a block, both scores
        // read 6 and the server, accepting the barred password, lists mario with valore 6.
        Virgola();
        Esegui("restart");
        Registrati("mario", "segre|to"); //una password con la barra
        Partita();
        Esegui("wait 10");
        Assert.Null(Riga("Player"));
        Assert.NotNull(Riga("HaiPerso"));
        Assert.Contains("\"6\"", Riga("PunteggioFinale"));
        Assert.Contains("\"6\"", Riga("BestScore"));
        Assert.Contains("\"username\":\"mario\",\"valore\":6,", Classifica());
    }

    [Fact]
    public void RecordSoloSeMiglioreESenzaTrucchi()
    {
        Esegui("restart");
        Registrati("mario");
        // A local record of 100 beats the run's 6, so the best score stays 100, and the empty
        // leaderboard at the end shows no score was posted.
        PlayerPrefs.SetFloat("record", 100);
        Partita();
        Esegui("wait 10");
        Assert.Contains("\"6\"", Riga("PunteggioFinale"));
        Assert.Contains("\"100\"", Riga("BestScore"));

        // RigiocaSubito starts again at once; 3 s in, 200 is added to GameManager.punteggio from
        // outside, and that score is neither kept as best nor posted.
        Esegui("click GameManager.RigiocaSubito", "wait 3");
        UnityEngine.Object.FindObjectOfType<GameManager>().punteggio += 200; //un trucco
        Esegui("wait 10");
        Assert.Contains("\"100\"", Riga("BestScore"));
        Assert.Equal("{\"punteggi\":[]}", Classifica());
    }

    [Fact]
    public void FinePartitaSuUnRazzo()
    {
        Esegui("restart");
        Registrati("mario");
        Partita();
        Esegui("wait 2.5");
        // Taken from the spawner's first rocket pool as the spawner would, then placed at x 0, y 2
        // at 2.5 s, after the player has appeared at 2.1 s.
        ObjectPooler pooler = UnityEngine.Object.FindObjectOfType<BlockSpawner>().rocketPooler[0];
        GameObject razzo = pooler.GetPooledObject(); //come lo lancia lo spawner
        razzo.transform.position = new Vector3(0, 2, 0);
        razzo.SetActive(true);
        Esegui("wait 0.3");
        Assert.Null(Riga("Player"));
        Assert.Contains("esplodi=True", Riga("Razzo(Clone)"));
        Assert.Contains("playing", Riga("esplosioneRazzo"));
        // The game-over panel comes later than the hit: absent at 0.3 s, shown at 0.8 s.
        Assert.Null(Riga("HaiPerso"));
        Esegui("wait 0.5");
        Assert.NotNull(Riga("HaiPerso"));

        Esegui("click GameManager.RigiocaSubito", "wait 3.1");
        // An AudioSource here stays playing until Stop, so it is stopped by hand to let the next
        // hit prove a fresh Play.
        GameObject.Find("esplosioneRazzo").GetComponent<AudioSource>().Stop(); //il suono è finito
        // After the replay the same rocket comes back from the pool, and hitting the player again
        // plays the explosion again.
        Assert.Same(razzo, pooler.GetPooledObject());
        razzo.transform.position = new Vector3(0, 2, 0);
        razzo.SetActive(true);
        Esegui("wait 0.3");
        Assert.Contains("playing", Riga("esplosioneRazzo"));
    }

    [Fact]
    public void RigiocaETornaAlMenu()
    {
        Esegui("restart");
        Registrati("mario");
        Partita();
        // The 10 s wait ends the run on a block; RigiocaSubito hides the lost screen with the bus
        // idle, and 3.1 s later the player is back at y 5 with score 1.
        Esegui("wait 10", "click GameManager.RigiocaSubito");
        Assert.Null(Riga("HaiPerso"));
        Assert.Contains("busidle", Riga("Bus"));
        Esegui("wait 3.1");
        Assert.StartsWith("Player (0, 5", Riga("Player"));
        Assert.Contains("\"1\"", Riga("Punteggio"));

        // PlayGame goes back to the menu: Play, Leaderboard and TapToJump show again and the title
        // animates.
        Esegui("click GameManager.PlayGame");
        Assert.Null(Riga("HaiPerso"));
        Assert.NotNull(Riga("Play"));
        Assert.NotNull(Riga("Leaderboard"));
        Assert.NotNull(Riga("TapToJump"));
        Assert.Contains("animTitolo", Riga("Titolo"));
    }

    [Fact]
    public void ClassificaDellaStagione()
    {
        // Three accounts posted straight to the server with 50, 30 and 20, plus mario at 40 after
        // registering through the game, so mario ranks second.
        foreach ((string usern, string dispositivo, float punteggio) in new[] { ("anna", "Android", 50f), ("bruno", "Apple", 30f), ("carla", "Computer", 20f) })
        {
            Posta("registratiSeason.php", usern, dispositivo, 0);
            Posta("InsertPunteggioSeason.php", usern, "", punteggio);
        }
        Esegui("restart");
        Registrati("mario");
        Posta("InsertPunteggioSeason.php", "mario", "", 40);
        Esegui("click ClassificaScript.ScaricaClassifica", "wait 0.1");
        GameObject container = GameObject.Find("Container");
        LayoutElement[] righe = container.GetComponentsInChildren<LayoutElement>();
        string Campo(LayoutElement riga, string nome) => riga.transform.Find(nome).GetComponent<Text>().text;
        Assert.Equal(new[] { "anna", "mario", "bruno", "carla" }, righe.Select(r => Campo(r, "Username")));
        Assert.Equal(new[] { "1", "2", "3", "4" }, righe.Select(r => Campo(r, "Numero")));
        Assert.Equal(new[] { "50", "40", "30", "20" }, righe.Select(r => Campo(r, "Score")));
        // Only the top three rows get a medal sprite, and only mario's row, the logged-in player,
        // has a blue score; mario's device icon is computer, like carla's.
        Assert.Equal(new[] { "oro", "argento", "bronzo", null }, righe.Select(r => r.GetComponent<Image>().sprite?.name));
        Assert.Equal(new[] { "android", "computer", "apple", "computer" }, righe.Select(r => r.transform.Find("Dispositivo").GetComponent<Image>().sprite.name));
        Assert.Equal(new[] { Color.white, Color.blue, Color.white, Color.white }, righe.Select(r => r.transform.Find("Score").GetComponent<Text>().color));

        Esegui("click ClassificaScript.chiudiClassifica");
        Assert.Null(Riga("Classifica"));
        // Closing leaves a single child under Container.
        Assert.Equal(1, container.transform.childCount);
    }

    [Fact]
    public void ImpostazioniMutoENegozio()
    {
        Esegui("restart", "click MenuManager.ApriImpostazioni");
        Assert.NotNull(Riga("Impostazioni"));
        AudioSource[] suoni = UnityEngine.Object.FindObjectsOfType<AudioSource>();
        // Every AudioSource active when the settings opened goes to volume 0 and the Muta button
        // dims; a second click restores volume 1 and white.
        Esegui("click MenuManager.MutaSmutaGioco");
        Assert.All(suoni, a => Assert.Equal(0, a.volume));
        Assert.Contains("RGBA(0.5, 0.5, 0.5, 0.39)", Riga("Muta"));
        Esegui("click MenuManager.MutaSmutaGioco");
        Assert.All(suoni, a => Assert.Equal(1, a.volume));
        Assert.Contains("RGBA(1, 1, 1, 1)", Riga("Muta"));
        Esegui("click MenuManager.ChiudiImpostazioni");
        Assert.Null(Riga("Impostazioni"));

        // While the shop is open the show output has a line with "| IconPreview".
        Esegui("click MenuManager.ApriShop");
        Assert.Contains("| IconPreview", Comandi.Esegui("show"));
        Esegui("click MenuManager.ChiudiShop");
        Assert.DoesNotContain("| IconPreview", Comandi.Esegui("show"));
    }

    [Fact]
    public void TutorialNewsEAnteprimaIcone()
    {
        Esegui("restart");
        Registrati("mario");
        Assert.NotNull(Riga("Tutorial"));
        Assert.NotNull(Riga("News"));
        // Closing the tutorial is remembered: after a restart it stays hidden.
        Esegui("click GameManager.ChiudiTutorial", "click GameManager.ChiudiNews");
        Assert.Null(Riga("Tutorial"));
        Assert.Null(Riga("News"));
        Esegui("restart");
        Assert.Null(Riga("Tutorial"));

        // After a 0.02 s wait the three icon slots show icona1, icona2 and icona3.
        Esegui("click MenuManager.ApriShop", "wait 0.02");
        Assert.Contains("Image icona1", Riga("icon0"));
        Assert.Contains("Image icona2", Riga("icon1"));
        Assert.Contains("Image icona3", Riga("icon2"));
    }
}
