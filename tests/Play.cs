using System;
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Plays a scene through the Player's session and returns what it printed.
static class Play
{
    public static string Scene(string scene, int seed, Action<Session> play)
    {
        var output = new StringWriter();
        // Console.Out is process-wide, which is why tests never run in parallel.
        var console = Console.Out;
        Console.SetOut(output);
        try { play(new Session(scene, seed)); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }
}
