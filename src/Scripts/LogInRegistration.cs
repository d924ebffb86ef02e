using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LogInRegistration : MonoBehaviour
{
    
    public GameObject registrPanel; //panel del login e register
    public GameObject newsPanel;
    public InputField username; //cancella dati del login con un altro account
    public InputField password; 
    public Text rispostaText; //mostra per il login con un secondo account
    public AudioSource clickButton;

    private void Start()
    {
        clickButton = GameObject.Find("ClickButton").GetComponent<AudioSource>();

        ControllaDati(); //controlla se ci sono i dati e verifica la correttezza dei dati

    }

    /// <summary>
    /// Reads the "username|password" entry. Split with a count of 2 keeps any '|' inside the
    /// password.
    /// </summary>
    public void ControllaDati() //funzione per controllare la corrett ezza dei dati
    {
        if (PlayerPrefs.HasKey("login"))
        {
            WWWForm form = new WWWForm();
            form.AddField("usern", PlayerPrefs.GetString("login").Split('|')[0]); //salva username dalle PlayerPrefs
            form.AddField("password", PlayerPrefs.GetString("login").Split(new[] { '|' }, 2)[1]); //salva password dalle PlayerPrefs
            
            StartCoroutine(LogIn(form));
        }
        else
        {
            Debug.Log("ti devi registrare");
            registrPanel.SetActive(true);
        }

    }

    IEnumerator LogIn(WWWForm form) //coroutine per controllare la corrtetzza dei dati
    {
        WWW www = new WWW("https://game-server.example/fallroyale/1.0.5/loginSeason.php", form);
        yield return www;
        Debug.Log(www.text);

        // With no reply, the stored login is kept and no message is shown.
        if (www.text == string.Empty)
        {
            Debug.Log("nessuna connessione");
        }
        else
        {
            // Expects "LOGGED|<season>". A non-numeric season makes int.Parse throw and ends the
            // coroutine.
            if (www.text.Contains("LOGGED|"))
            {
                Debug.Log("hai effettuato l'accesso");
                string[] s = www.text.Split('|');

                // A higher season from the server clears the local record and shows the news panel
                // once. An equal or lower season changes nothing.
                if (PlayerPrefs.HasKey("season"))
                {
                    if(PlayerPrefs.GetInt("season") < int.Parse(s[1]))
                    {
                        PlayerPrefs.SetFloat("record", 0);
                        PlayerPrefs.SetInt("season", int.Parse(s[1]));
                        newsPanel.SetActive(true);
                    }
                }
                else
                {
                    PlayerPrefs.SetFloat("record", 0);
                    PlayerPrefs.SetInt("season", int.Parse(s[1]));
                    newsPanel.SetActive(true);
                }
            }

            
            
        }
       
    }
    //metodo per fare log in con un altro account
    public void logInAnotherAccount()
    {

        clickButton.Play(); //suono di click

        WWWForm form = new WWWForm();
        // Both fields must hold non-whitespace text. Otherwise nothing is sent and only the click
        // plays.
        if(username.text.TrimEnd() != string.Empty && password.text.TrimEnd() != string.Empty)
        {
            form.AddField("usern", username.text); //salva username dalla inputfield
            form.AddField("password", password.text); //salva password
            StartCoroutine(LogAnotherAccount(form));
        }


    }
    //coroutine per fare log in con un altro account
    IEnumerator LogAnotherAccount(WWWForm form)
    {
        WWW www = new WWW("https://game-server.example/fallroyale/1.0.5/loginAnotherAccount.php", form);

        yield return www;

        Debug.Log(www.text);

        if(www.text == string.Empty)
        {
            Debug.Log("nessuna connessione");
            rispostaText.text = "no connection...";
        }
        else
        {
            // Expects "<name>|<record>". An empty part before '|' means the credentials were
            // rejected.
            if (www.text.Contains("|")) //se la stringa che restituisce alla fine ha un |
            {
                if (www.text.Split('|')[0] != string.Empty)
                {
                    Debug.Log("i dati sono corretti");
                    rispostaText.text = "succesful login";
                    // Parsed with the invariant culture, matching how scores are sent. A bad
                    // number throws here, before the new login is stored.
                    PlayerPrefs.SetFloat("record", float.Parse(www.text.Split('|')[1], System.Globalization.CultureInfo.InvariantCulture));

                    // The fields are read at response time and must be stored before they are
                    // cleared below.
                    PlayerPrefs.SetString("login", username.text + "|" + password.text);
                    username.text = string.Empty;
                    password.text = string.Empty;

                }
                else
                {
                    rispostaText.text = "wrong username or password";
                }
            }
            else
            {
                rispostaText.text = "error try again";
            }
        }
       
    }
}
