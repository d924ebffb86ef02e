/*
 * Downloads the leaderboard as JSON, builds one row per entry by cloning a template row, and
 * destroys those rows when the panel closes. It also submits the locally saved record, along with
 * the credentials from the PlayerPrefs "login" key and the app version. ScaricaClassifica opens
 * the panel and starts the download coroutine. The ClickButton audio source is looked up in Start,
 * so the button methods depend on Start having run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ClassificaScript : MonoBehaviour
{
    
    
    public GameObject OgettoPrefab;
    /// <summary>
    /// Serializable lets JsonUtility fill this struct, and its field names must match the JSON
    /// keys.
    /// </summary>
    [System.Serializable]

    public struct punteggi
    {
        public int id;
        public string username;
        public int valore;
        public string dispositivo;
    }
 


    public GameObject classifica; 
    public Sprite[] Podio;
    public Sprite[] Dispositivi;
    public GameObject container;
    private AudioSource clickButton;

    // Start is called before the first frame update
    void Start()
    {
        clickButton = GameObject.Find("ClickButton").GetComponent<AudioSource>();
    }

    

    public void ScaricaClassifica()
    {
        clickButton.Play();
        classifica.SetActive(true);
        WWWForm form = new WWWForm();
        StartCoroutine(ScaricaClassifica(form));
    }


    IEnumerator ScaricaClassifica(WWWForm form)
    {
        // The request carries no form data, so it is a plain GET.
        WWW www = new WWW("https://game-server.example/fallroyale/1.0.5/ottieniClassificaSeason.php");
        yield return www;
        string json = www.text;
        Debug.Log(json);
        if(json == string.Empty)
        {
            Debug.Log("nessuna connessione");
        }
        else
        {
            try
            {

                // JsonUtility cannot parse a top-level array, so the reply must be an object with
                // a "punteggi" array. The empty catch swallows any exception and keeps the rows
                // already added.
                ClassificaPool<punteggi> parse = JsonUtility.FromJson<ClassificaPool<punteggi>>(json);

                int count = 1;

                foreach (var punteggio in parse.punteggi)
                {
                    // Reusing the template's parent places each new row beside it in the same
                    // layout, and passing false keeps the UI layout values.
                    GameObject obj = Instantiate(OgettoPrefab);

                    obj.SetActive(true);
                    obj.transform.SetParent(OgettoPrefab.transform.parent, false);
                    // Only rows 1 to 3 get the podium sprites Podio[0..2], and later rows keep the
                    // template's sprite.
                    if (count == 1)
                    {
                        obj.GetComponent<Image>().sprite = Podio[0];
                    }
                    if (count == 2)
                    {
                        obj.GetComponent<Image>().sprite = Podio[1];
                    }

                    if (count == 3)
                    {
                        obj.GetComponent<Image>().sprite = Podio[2];
                    }

                    obj.transform.Find("Numero").gameObject.GetComponent<Text>().text = (count++).ToString();

                    // "Apple" maps to Dispositivi[1], "Computer" to [2], and any other value to
                    // [0].
                    obj.transform.Find("Dispositivo").gameObject.GetComponent<Image>().sprite = (punteggio.dispositivo == "Apple" ? Dispositivi[1] : punteggio.dispositivo == "Computer" ? Dispositivi[2] : Dispositivi[0]);

                    //controlla e salva se è il tuo username e punteggio così metti a diverso colore
                    if (punteggio.username == PlayerPrefs.GetString("login").Split('|')[0])
                    {
                        obj.transform.Find("Username").gameObject.GetComponent<Text>().color = Color.blue;

                        obj.transform.Find("Score").gameObject.GetComponent<Text>().color = Color.blue;
                    }

                    obj.transform.Find("Username").gameObject.GetComponent<Text>().text = punteggio.username;

                    obj.transform.Find("Score").gameObject.GetComponent<Text>().text = punteggio.valore.ToString();
                }
            }
            catch { }
            
        }
    }

    [System.Serializable]
    class ClassificaPool<T>
    {
        public T[] punteggi;
    }

    public void inviaPunteggio()
    {
       
        WWWForm form = new WWWForm();
        form.AddField("usern", PlayerPrefs.GetString("login").Split('|')[0]);
        // A split limit of 2 keeps any '|' inside the password; for example, "ann|p|w" yields
        // "p|w".
        form.AddField("password", PlayerPrefs.GetString("login").Split(new[] { '|' }, 2)[1]);
        // Invariant culture keeps a '.' decimal separator on every locale, so 12.5 is sent as
        // "12.5", not "12,5".
        form.AddField("punteggio", PlayerPrefs.GetFloat("record").ToString(System.Globalization.CultureInfo.InvariantCulture));
        Debug.Log("punteggio" + PlayerPrefs.GetFloat("record").ToString());
        form.AddField("versione", Application.version);
        StartCoroutine(InviaPunteggio(form));
    }
    
    IEnumerator InviaPunteggio(WWWForm form)
    {

        
        WWW www = new WWW("https://game-server.example/fallroyale/1.0.5//InsertPunteggioSeason.php",form);
        yield return www;
        Debug.Log(www.text);
        
    }

    public void chiudiClassifica()
    {
        clickButton.Play();
        SvuotaClassifica();
        classifica.SetActive(false);
    }

    public void SvuotaClassifica()
    {

        if (container.transform.childCount > 0)
        {
            // GetComponentsInChildren skips inactive objects by default, so only active rows with
            // a LayoutElement are destroyed, at the end of the frame.
            LayoutElement[] righe = container.GetComponentsInChildren<LayoutElement>();
            foreach(LayoutElement obj in righe)
            {
                Destroy(obj.gameObject);
            }
           
        }

       

    }

}
