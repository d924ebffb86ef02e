/*
 * Turns one typed command line into an action on the running scene and returns any text to print.
 * The first word picks the case. "type" fills an InputField, and "click" calls a parameterless
 * method by reflection on the first MonoBehaviour whose class name matches. "axis" sets the
 * Horizontal input, "wait" advances frames through Host.Frame, "show" dumps the active hierarchy
 * and some PlayerPrefs, and "restart" rebuilds the scene. Any other line, or a known word with the
 * wrong number of arguments, returns the help text.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

//la parte del motore che trasforma i comandi scritti in tocchi, input e frame
public static class Comandi
{
    const string Aiuto = "commands: type <object> <text> | click <Script>.<method> | axis <value> | wait <seconds> | show | restart\n";

    public static string Esegui(string riga)
    {
        // The limit of three parts keeps spaces in the typed text: "type LoginUsername mario
        // rossi" gives ["type", "LoginUsername", "mario rossi"].
        string[] parti = riga.Trim().Split(' ', 3);
        switch (parti[0])
        {
            case "type" when parti.Length > 1:
                GameObject.Find(parti[1]).GetComponent<InputField>().text = parti.Length > 2 ? parti[2] : "";
                return "";
            case "click" when parti.Length == 2 && parti[1].Contains('.'):
                // For "click GameManager.Play", nome[0] is "GameManager" (the class name) and
                // nome[1] is "Play". Type.EmptyTypes picks only the overload that takes no
                // arguments.
                string[] nome = parti[1].Split('.');
                MonoBehaviour script = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().First(s => s.GetType().Name == nome[0]);
                script.GetType().GetMethod(nome[1], Type.EmptyTypes).Invoke(script, null);
                return "";
            case "axis" when parti.Length == 2:
                CrossPlatformInputManager.SetAxis("Horizontal", float.Parse(parti[1], CultureInfo.InvariantCulture));
                return "";
            case "wait" when parti.Length == 2:
                // Seconds become a whole number of frames: wait 1 with a deltaTime of 0.02 runs 50
                // frames. A zero or negative time runs none.
                for (int frame = (int)Math.Round(float.Parse(parti[1], CultureInfo.InvariantCulture) / Time.deltaTime); frame > 0; frame--)
                {
                    Host.Frame();
                }
                return "";
            case "show":
                StringBuilder schermo = new StringBuilder();
                foreach (GameObject radice in Host.Radici())
                {
                    Mostra(schermo, radice.transform, 0);
                }
                schermo.Append("PlayerPrefs:");
                foreach (string chiave in new[] { "login", "record", "season", "tutorial", "audio" }.Where(PlayerPrefs.HasKey))
                {
                    // Each key is read with the type it is stored under: login as a string, record
                    // as a float, the others as ints. Keys not present were already filtered out
                    // by HasKey.
                    schermo.Append(' ').Append(chiave).Append('=').Append(chiave == "login" ? PlayerPrefs.GetString(chiave) : chiave == "record" ? PlayerPrefs.GetFloat(chiave) : PlayerPrefs.GetInt(chiave));
                }
                return schermo.AppendLine().ToString();
            case "restart":
                Scena.Costruisci();
                return "";
        }
        // Also reached by "help" and by any known word whose argument count does not match its
        // guard.
        return Aiuto;
    }

    //ogni oggetto attivo, rientrato sotto il genitore, con la posizione e lo stato dei componenti
    static void Mostra(StringBuilder schermo, Transform t, int livello)
    {
        // Returning here also skips the whole subtree, because the children are only visited
        // further down.
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        schermo.Append(' ', 2 * livello).Append(t.gameObject.name).Append(' ').Append(t.position);
        // Scale is printed only when its x component differs from 1.
        if (t.localScale.x != 1)
        {
            schermo.Append(" scale ").Append(t.localScale);
        }
        foreach (Component c in t.gameObject.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            schermo.Append(" | ").Append(c);
        }
        schermo.AppendLine();
        for (int i = 0; i < t.childCount; i++)
        {
            Mostra(schermo, t.GetChild(i), livello + 1);
        }
    }
}
