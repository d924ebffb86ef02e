// Stand-in per il motore Unity: scena, componenti, messaggi, fisica 2D, tempo, PlayerPrefs e rete (WWW)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copia = Clona(original, null);
            copia.name += "(Clone)";
            return copia;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copia = Instantiate(original);
            copia.transform.position = position;
            copia.transform.rotation = rotation;
            return copia;
        }

        //copia l'oggetto, i suoi componenti e i figli; la radice prende la posizione nel mondo
        static GameObject Clona(GameObject originale, Transform genitore)
        {
            GameObject copia = new GameObject(originale.name) { tag = originale.tag };
            copia.attivo = originale.attivo;
            copia.transform.SetParent(genitore, false);
            copia.transform.localPosition = genitore == null ? originale.transform.position : originale.transform.localPosition;
            copia.transform.rotation = originale.transform.rotation;
            copia.transform.localScale = originale.transform.localScale;
            foreach (Component c in originale.componenti.Where(c => !(c is Transform)))
            {
                Component nuovo = c.Copia();
                nuovo.gameObject = copia;
                copia.componenti.Add(nuovo);
            }
            foreach (Transform figlio in originale.transform.figli)
            {
                Clona(figlio.gameObject, copia.transform);
            }
            return copia;
        }

        public static void Destroy(Object obj)
        {
            // Casts to GameObject, so a component passed here throws, and the object leaves the
            // scene at once; Unity accepts components too and delays destruction to the end of the
            // frame.
            GameObject o = (GameObject)obj;
            o.transform.SetParent(null);
            o.TogliDallaScena();
        }

        public static T FindObjectOfType<T>() => Host.Attivi<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() => Host.Attivi<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scena = new List<GameObject>();
        internal readonly List<Component> componenti = new List<Component>();
        internal bool attivo = true;
        bool inScena = true;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scena.Add(this);
        }

        public bool activeInHierarchy => inScena && attivo && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        //chi si riaccende dopo l'avvio riceve OnEnable; al primo avvio arriva dopo Awake
        public void SetActive(bool value)
        {
            // No OnDisable is sent, child objects' scripts get no OnEnable, and a never-started
            // object waits for the next Host.Frame; Unity sends OnDisable or OnEnable through the
            // hierarchy at once.
            bool riacceso = value && !attivo;
            attivo = value;
            foreach (MonoBehaviour s in componenti.OfType<MonoBehaviour>().Where(s => riacceso && s.avviato && activeInHierarchy))
            {
                Host.Invia(s, "OnEnable");
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake here: the new script waits for the next Host.Frame, while Unity calls Awake
            // inside AddComponent on an active object.
            T c = new T { gameObject = this };
            componenti.Add(c);
            return c;
        }

        public T GetComponent<T>() => componenti.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => componenti.OfType<T>().ToArray();

        //l'oggetto stesso, poi i figli attivi, in profondità
        public T[] GetComponentsInChildren<T>()
        {
            List<T> trovati = new List<T>(componenti.OfType<T>());
            foreach (Transform figlio in transform.figli.Where(f => f.gameObject.attivo))
            {
                trovati.AddRange(figlio.gameObject.GetComponentsInChildren<T>());
            }
            return trovati.ToArray();
        }

        public static GameObject Find(string name) => scena.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        internal void TogliDallaScena()
        {
            inScena = false;
            scena.Remove(this);
            transform.figli.ForEach(f => f.gameObject.TogliDallaScena());
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        /// <summary>
        /// A shallow copy: fields pointing at objects inside the cloned hierarchy still point at
        /// the originals, whereas Unity's Instantiate redirects them to the matching clones.
        /// </summary>
        internal virtual Component Copia() => (Component)MemberwiseClone();

        public override string ToString() => GetType().Name;
    }

    public class MonoBehaviour : Component
    {
        internal bool avviato;

        public void StartCoroutine(IEnumerator routine)
        {
            // Later steps run once per Host.Frame and what the routine yields is never read, so
            // any yielded delay lasts one frame, not its seconds as in Unity.
            if (routine.MoveNext())
            {
                Host.coroutine.Add(routine);
            }
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> figli = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }

        public Vector3 position
        {
            // Only the parents' positions add up; their rotation and scale are ignored, unlike
            // Unity.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public int childCount => figli.Count;

        public Transform GetChild(int index) => figli[index];

        public Transform Find(string name) => figli.FirstOrDefault(f => f.gameObject.name == name);

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 mondo = position;
            this.parent?.figli.Remove(this);
            this.parent = parent;
            parent?.figli.Add(this);
            if (worldPositionStays)
            {
                position = mondo;
            }
        }

        public void Translate(float x, float y, float z) => localPosition += new Vector3(x, y, z);
    }

    public class RectTransform : Component
    {
    }

    public class Rigidbody2D : Component
    {
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
    }

    //un rettangolo centrato sulla posizione più l'offset, specchiato dalla scala
    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
        public bool isTrigger;

        internal bool Tocca(Collider2D altro)
        {
            Vector2 a = Centro(), b = altro.Centro();
            // size is not multiplied by the scale and rotation is ignored; in Unity a
            // BoxCollider2D grows with its transform's scale.
            return Math.Abs(a.x - b.x) < (size.x + altro.size.x) / 2 && Math.Abs(a.y - b.y) < (size.y + altro.size.y) / 2;
        }

        Vector2 Centro() => (Vector2)transform.position + new Vector2(offset.x * transform.localScale.x, offset.y * transform.localScale.y);
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }

        internal Collision2D(GameObject gameObject) => this.gameObject = gameObject;
    }

    public class Animator : Component
    {
        Dictionary<string, object> parametri = new Dictionary<string, object>();
        string stato = "";

        public void SetBool(string name, bool value) => parametri[name] = value;
        public void SetFloat(string name, float value) => parametri[name] = value;
        public void Play(string stateName) => stato = stateName;

        internal override Component Copia()
        {
            Animator copia = (Animator)base.Copia();
            copia.parametri = new Dictionary<string, object>(parametri);
            return copia;
        }

        public override string ToString() => string.Join(" ", new[] { "Animator", stato }.Concat(parametri.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value)).Where(s => s != ""));
    }

    public class AudioSource : Component
    {
        bool suona;
        public float volume = 1;

        /// <summary>
        /// Nothing is heard and the source stays playing until Stop; a Unity AudioSource stops by
        /// itself when its clip ends.
        /// </summary>
        public void Play() => suona = true;
        public void Stop() => suona = false;

        public override string ToString() => "AudioSource " + (suona ? "playing" : "stopped") + " volume " + volume;
    }

    public class Material
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public Material material = new Material();

        public override string ToString() => "Renderer offset " + material.mainTextureOffset;
    }

    //segnaposto per l'arte: solo un nome
    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;

        public override string ToString() => name;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 right => new Vector2(1, 0);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override string ToString() => "(" + Numero(x) + ", " + Numero(y) + ")";

        internal static string Numero(float n) => n.ToString("0.##", CultureInfo.InvariantCulture);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public override string ToString() => "(" + Vector2.Numero(x) + ", " + Vector2.Numero(y) + ", " + Vector2.Numero(z) + ")";
    }

    //solo gli angoli di Eulero: la rotazione non entra nei conti
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);
        public static Color blue => new Color(0, 0, 1, 1);

        public override string ToString() => "RGBA(" + string.Join(", ", new[] { r, g, b, a }.Select(Vector2.Numero)) + ")";
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);

        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

        //molla smorzata criticamente, risolta esattamente sul passo Time.deltaTime
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float omega = 2f / smoothTime;
            float distanza = current - target;
            float spinta = (currentVelocity + omega * distanza) * Time.deltaTime;
            float smorzo = (float)Math.Exp(-omega * Time.deltaTime);
            currentVelocity = (currentVelocity - omega * spinta) * smorzo;
            return target + (distanza + spinta) * smorzo;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s, so each Host.Frame adds exactly 0.02 to Time.time; in Unity deltaTime
        /// is the real length of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random generatore = new System.Random();

        public static int Range(int min, int max) => generatore.Next(min, max);

        public static float Range(float min, float max) => min + (max - min) * generatore.Next(1_000_001) / 1_000_000f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[log] " + message);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only and lost when the process ends; Unity stores PlayerPrefs on the
        /// device.
        /// </summary>
        static readonly Dictionary<string, object> chiavi = new Dictionary<string, object>();

        public static bool HasKey(string key) => chiavi.ContainsKey(key);
        public static string GetString(string key) => chiavi.GetValueOrDefault(key) as string ?? "";
        public static float GetFloat(string key) => chiavi.GetValueOrDefault(key) is float f ? f : 0;
        public static int GetInt(string key) => chiavi.GetValueOrDefault(key) is int i ? i : 0;
        public static void SetString(string key, string value) => chiavi[key] = value;
        public static void SetFloat(string key, float value) => chiavi[key] = value;
        public static void SetInt(string key, int value) => chiavi[key] = value;
        public static void DeleteAll() => chiavi.Clear();
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string version => "1.0.5";
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> campi = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => campi.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    //la richiesta parte e si attende nel costruttore; GAME_SERVER sostituisce schema e host
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        public string text { get; }

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (!string.IsNullOrEmpty(server))
            {
                url = server.TrimEnd('/') + url.Substring(url.IndexOf('/', url.IndexOf("://") + 3));
            }
            HttpRequestMessage richiesta = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (form != null)
            {
                richiesta.Content = new FormUrlEncodedContent(form.campi);
            }
            try
            {
                text = new StreamReader(client.Send(richiesta).Content.ReadAsStream()).ReadToEnd();
            }
            catch (HttpRequestException)
            {
                text = "";
            }
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    //la parte del motore che fa girare la scena: un frame per chiamata
    public static class Host
    {
        internal static readonly List<IEnumerator> coroutine = new List<IEnumerator>();
        static HashSet<(Collider2D, Collider2D)> contatti = new HashSet<(Collider2D, Collider2D)>();

        internal static IEnumerable<T> Attivi<T>() => GameObject.scena.Where(o => o.activeInHierarchy).SelectMany(o => o.componenti.OfType<T>());

        public static IEnumerable<GameObject> Radici() => GameObject.scena.Where(o => o.transform.parent == null).ToList();

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            List<MonoBehaviour> script = Attivi<MonoBehaviour>().ToList();
            // Each new script gets Awake, OnEnable and Start before the next one starts; Unity
            // runs Awake and OnEnable on all loaded objects before any Start.
            foreach (MonoBehaviour s in script.Where(s => !s.avviato))
            {
                if (s.gameObject.activeInHierarchy)
                {
                    s.avviato = true;
                    Invia(s, "Awake");
                    Invia(s, "OnEnable");
                    Invia(s, "Start");
                }
            }
            Invia(script, "FixedUpdate");
            Fisica();
            Invia(script, "Update");
            foreach (IEnumerator c in coroutine.ToList())
            {
                if (!c.MoveNext())
                {
                    coroutine.Remove(c);
                }
            }
        }

        //svuota la scena, come alla chiusura del gioco; le PlayerPrefs restano
        public static void Svuota()
        {
            GameObject.scena.ToList().ForEach(o => o.TogliDallaScena());
            coroutine.Clear();
            contatti.Clear();
            Time.time = 0;
        }

        static void Invia(List<MonoBehaviour> script, string messaggio)
        {
            foreach (MonoBehaviour s in script)
            {
                if (s.avviato && s.gameObject.activeInHierarchy)
                {
                    Invia(s, messaggio);
                }
            }
        }

        internal static void Invia(MonoBehaviour s, string messaggio, params object[] argomenti)
        {
            MethodInfo metodo = s.GetType().GetMethod(messaggio, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            metodo?.Invoke(s, BindingFlags.DoNotWrapExceptions, null, argomenti, null);
        }

        //ogni coppia di collider che comincia a sovrapporsi riceve il messaggio su entrambi gli oggetti
        static void Fisica()
        {
            // Only Enter messages exist, with no Stay or Exit, and pairs touch without any
            // Rigidbody2D; Unity sends these messages only when one of the two has a Rigidbody2D.
            List<Collider2D> corpi = Attivi<Collider2D>().ToList();
            HashSet<(Collider2D, Collider2D)> nuovi = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < corpi.Count; i++)
            {
                for (int j = i + 1; j < corpi.Count; j++)
                {
                    Collider2D a = corpi[i], b = corpi[j];
                    if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy || !a.Tocca(b))
                    {
                        continue;
                    }
                    nuovi.Add((a, b));
                    if (!contatti.Contains((a, b)))
                    {
                        Contatto(a, b);
                        Contatto(b, a);
                    }
                }
            }
            contatti = nuovi;
        }

        static void Contatto(Collider2D io, Collider2D altro)
        {
            foreach (MonoBehaviour s in io.gameObject.GetComponents<MonoBehaviour>())
            {
                if (!s.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (io.isTrigger || altro.isTrigger)
                {
                    Invia(s, "OnTriggerEnter2D", altro);
                }
                else
                {
                    Invia(s, "OnCollisionEnter2D", new Collision2D(altro.gameObject));
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
    }
}
