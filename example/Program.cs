// The host program: reads commands from standard input, one a line, and plays them against the scripts.
using System;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Commands play = new Commands(Console.WriteLine);
        string line;
        while ((line = Console.ReadLine()) != null)
            play.Run(line);
    }
}
