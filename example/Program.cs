// Avvio del gioco: costruisce la scena e la fa girare sui comandi scritti
using System;

Scena.Costruisci();
Console.Write(Comandi.Esegui("help"));
string riga;
while ((riga = Console.ReadLine()) != null)
{
    try
    {
        Console.Write(Comandi.Esegui(riga));
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
    }
}
