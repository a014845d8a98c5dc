using System;

// Starts the game at its splash and plays on to the game scene, printing each screen, then runs
// one command a line from standard input: wait S, click NAME, press NAME, release NAME,
// swipe up|down, key space, show.
var host = new Host();
Console.WriteLine(host.Boot());
for (string line; (line = Console.ReadLine()) != null;)
{
    var output = host.Run(line);
    if (output != "") Console.WriteLine(output);
}
