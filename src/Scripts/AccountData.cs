/*
 * Checks the typed username and password, then posts them with a platform label to the
 * registration endpoint and acts on the reply text. On success it stores the credentials in
 * PlayerPrefs as "username|password", resets the saved record to 0 and asks the scene's
 * LogInRegistration to check the login again. It also starts a countdown in Update that hides the
 * registration panel once timePerAndare runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class AccountData : MonoBehaviour



{
    public InputField username;
    public InputField password;
    public Text esitoRegistrazione;
    public float timePerAndare;
    public bool avviaTimer;
    public GameObject registrationPanel;
    LogInRegistration login;
    private void Start()
    {
        login = FindObjectOfType<LogInRegistration>();
    }
    public void Registrazione()
    {
      

        WWWForm form = new WWWForm();
        // Whitespace-only input fails this check, and nothing happens and no message is shown.
        if(username.text.TrimEnd() != string.Empty && password.text.TrimEnd() != string.Empty)
        {
            
            // Lengths are measured on the untrimmed text, so trailing spaces count toward the
            // minimums.
            if (username.text.Length >=3)
            {
                if (password.text.Length >= 6)
                {
                    form.AddField("usern", username.text);

                    form.AddField("password", password.text);
                    // Any platform other than Android or iPhone, including the editor, is labelled
                    // "Computer".
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        form.AddField("dispositivo", "Android");
                    }
                    else
                    {
                        if (Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            form.AddField("dispositivo", "Apple");
                        }
                        else
                        {
                            form.AddField("dispositivo", "Computer");
                        }
                    }

                    StartCoroutine(Registrati(form));
                }
                else
                {
                    esitoRegistrazione.text = "password must be at least 6 character";
                }
            }
            else
            {
                esitoRegistrazione.text = "username must be at least 3 character";
            }

        }




    }

    IEnumerator Registrati(WWWForm form)
    {
        WWW www = new WWW("https://game-server.example/fallroyale/1.0.5/registratiSeason.php", form);
        yield return www;

        // An empty reply is treated as no connection. Any reply other than the two known strings
        // leaves the message unchanged.
        if (www.text == string.Empty)
        {
            Debug.Log("nessuna connessione");
            esitoRegistrazione.text = "no connection...";
        }
        else
        {
            if (www.text == "successful registration")
            {
                // Readers of this key take the part before the first '|' as the username and the
                // rest as the password.
                PlayerPrefs.SetString("login", username.text + "|" + password.text);
                PlayerPrefs.SetFloat("record", 0);

                esitoRegistrazione.text = "successful registration";
                avviaTimer = true; 
                login.ControllaDati();
            }

            if (www.text == "username already exist")
            {

                esitoRegistrazione.text = "username already exist";
            }
        }
    }
    /// <summary>
    /// The countdown runs only after a successful registration. Because avviaTimer is never
    /// cleared, the panel is then set inactive every frame.
    /// </summary>
    public void Update()
    {
        if (avviaTimer == true)
        {
            if (timePerAndare > 0)
            {
                timePerAndare -= Time.deltaTime;
            }
            else
            {
                registrationPanel.SetActive(false);
            }
        }

    }

}
