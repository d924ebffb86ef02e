/*
 * Opens and closes the settings and shop panels with a click sound. It also toggles mute on the
 * listed audio sources and saves the choice in the PlayerPrefs key "audio" (1 audible, 0 muted).
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    public GameObject impostazioniPanel; //pannello delle impostazioni
    public GameObject shoppPanel; 

    public GameObject bottoneMuta;
    public AudioSource[] volumeGioco;
    public AudioSource clickButton;

    void Start()
    {
        // This overrides any inspector value, so the scene needs an object named ClickButton that
        // has an AudioSource.
        clickButton = GameObject.Find("ClickButton").GetComponent<AudioSource>(); //assegna suono del click 
    }

    public void ApriImpostazioni()
    {
        clickButton.Play();
        impostazioniPanel.SetActive(true);
    }

    public void ChiudiImpostazioni()
    {

        clickButton.Play();
        impostazioniPanel.SetActive(false);
    }

    /// <summary>
    /// The first press, with no saved key, mutes. After that each press flips between 0 and 1, and
    /// the muted state tints the button a partly transparent grey.
    /// </summary>
    public void MutaSmutaGioco()
    {
        
        if (PlayerPrefs.HasKey("audio"))
        {

            if(PlayerPrefs.GetInt("audio") == 0)
            {
                foreach (AudioSource a in volumeGioco)
                {
                    a.volume = 1;
                }

                bottoneMuta.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                PlayerPrefs.SetInt("audio", 1);
            }
            else
            {
                foreach (AudioSource a in volumeGioco)
                {
                    a.volume = 0;
                }

                bottoneMuta.GetComponent<Image>().color = new Color32(127, 127, 127, 100);
                PlayerPrefs.SetInt("audio", 0);
            }


        }
        else
        {
            foreach (AudioSource a in volumeGioco)
            {

                a.volume = 0;
            }

            bottoneMuta.GetComponent<Image>().color = new Color32(127, 127, 127, 100);
            PlayerPrefs.SetInt("audio", 0);
        }

    }

    public void ApriShop()
    {
        clickButton.Play();
        shoppPanel.SetActive(true);
    }

    public void ChiudiShop()
    {
        clickButton.Play();
        shoppPanel.SetActive(false);
    }


}
