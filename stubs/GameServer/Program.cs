// Avvio dello stand-in del server del gioco: dotnet run --project stubs/GameServer -- [porta] [stagione]
using System;
using System.Threading;

int porta = args.Length > 0 ? int.Parse(args[0]) : 5080;
GameServer.Server server = new GameServer.Server(porta) { Season = args.Length > 1 ? int.Parse(args[1]) : 1 };
server.Start();
Console.WriteLine("game server on http://127.0.0.1:" + porta + "/, season " + server.Season + "; type a number to start that season");
string riga;
while ((riga = Console.ReadLine()) != null)
{
    if (int.TryParse(riga, out int season))
    {
        server.Season = season;
        Console.WriteLine("season " + season);
    }
}
Thread.Sleep(Timeout.Infinite); //la fine dell'input non lo ferma
