using System;
using Expedition;

// The start: plays the Expedition scene on the Unity stand-in, one command a line from standard input.
int seedAt = Array.IndexOf(args, "--seed");
ExpeditionGame game = new ExpeditionGame(seedAt >= 0 && seedAt + 1 < args.Length ? int.Parse(args[seedAt + 1]) : null);
Console.WriteLine("Expedition. Commands: " + ExpeditionGame.Commands);
Console.WriteLine(game.Screen());
for (string line; (line = Console.ReadLine()) != null;)
{
    if (line.Trim().Length == 0)
        continue;
    Console.WriteLine("> " + line);
    game.Do(line);
    Console.WriteLine(game.Screen());
}
