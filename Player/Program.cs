using System;
using System.Linq;
using UnityEngine;

// The start: does the host's part for one scene. dotnet run --project Player -- SCENE [--seed N]
public static class Program
{
    public static int Main(string[] args)
    {
        int seed = 0;
        int at = Array.IndexOf(args, "--seed");
        bool badSeed = at >= 0 && at + 1 < args.Length && !int.TryParse(args[at + 1], out seed);
        if (args.Length == 0 || badSeed || !Scenes.Names().Contains(args[0]))
        {
            Console.WriteLine("usage: Player SCENE [--seed N]; scenes: " + string.Join(", ", Scenes.Names()));
            return 1;
        }
        var session = new Session(args[0], seed);
        string line;
        while ((line = Console.ReadLine()) != null) session.Exec(line);
        return 0;
    }
}
