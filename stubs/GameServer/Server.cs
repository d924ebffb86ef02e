// Stand-in per il server del gioco (game-server.example/fallroyale): account, punteggi e classifica della stagione, in memoria su 127.0.0.1
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public class Server
    {
        public int Season = 1;
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, (string password, string dispositivo)> account = new Dictionary<string, (string, string)>();
        readonly Dictionary<(int season, string usern), float> punteggi = new Dictionary<(int, string), float>();

        public Server(int port) => listener.Prefixes.Add("http://127.0.0.1:" + port + "/");

        public void Start()
        {
            listener.Start();
            new Thread(Ascolta) { IsBackground = true }.Start();
        }

        public void Stop() => listener.Close();

        void Ascolta()
        {
            while (true)
            {
                HttpListenerContext richiesta;
                try
                {
                    richiesta = listener.GetContext();
                }
                catch
                {
                    return; //server fermato
                }
                Rispondi(richiesta);
            }
        }

        void Rispondi(HttpListenerContext richiesta)
        {
            Dictionary<string, string> campi = new Dictionary<string, string>();
            foreach (string coppia in new StreamReader(richiesta.Request.InputStream).ReadToEnd().Split('&', System.StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = coppia.Split('=', 2);
                campi[WebUtility.UrlDecode(kv[0])] = WebUtility.UrlDecode(kv.Length > 1 ? kv[1] : "");
            }
            string pagina = richiesta.Request.Url.Segments.Last();
            string risposta;
            lock (account)
            {
                risposta = Pagina(pagina, campi);
            }
            System.Console.WriteLine(pagina + " -> " + (risposta ?? "404"));
            richiesta.Response.StatusCode = risposta == null ? 404 : 200;
            richiesta.Response.OutputStream.Write(Encoding.UTF8.GetBytes(risposta ?? ""));
            richiesta.Response.Close();
        }

        string Pagina(string pagina, Dictionary<string, string> campi)
        {
            string usern = campi.GetValueOrDefault("usern", "");
            bool giusto = account.TryGetValue(usern, out var dati) && dati.password == campi.GetValueOrDefault("password");
            switch (pagina)
            {
                case "registratiSeason.php":
                    if (account.ContainsKey(usern))
                    {
                        return "username already exist";
                    }
                    account[usern] = (campi.GetValueOrDefault("password"), campi.GetValueOrDefault("dispositivo"));
                    return "successful registration";
                case "loginSeason.php":
                    return giusto ? "LOGGED|" + Season : "wrong username or password";
                case "loginAnotherAccount.php":
                    return giusto ? usern + "|" + Record(usern).ToString(CultureInfo.InvariantCulture) : "|";
                case "InsertPunteggioSeason.php":
                    if (!giusto)
                    {
                        return "wrong username or password";
                    }
                    punteggi[(Season, usern)] = System.Math.Max(Record(usern), float.Parse(campi["punteggio"], CultureInfo.InvariantCulture));
                    return "score saved";
                case "ottieniClassificaSeason.php":
                    var righe = punteggi.Where(p => p.Key.season == Season).OrderByDescending(p => p.Value)
                        .Select((p, i) => new { id = i + 1, username = p.Key.usern, valore = (int)p.Value, account[p.Key.usern].dispositivo });
                    return JsonSerializer.Serialize(new { punteggi = righe });
                default:
                    return null;
            }
        }

        float Record(string usern) => punteggi.GetValueOrDefault((Season, usern));
    }
}
