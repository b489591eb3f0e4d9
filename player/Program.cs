// The start's entry: `dotnet run --project player [-- --data DIR]`, then typed commands on
// standard input, one a line.
using System;
using System.IO;

/// <summary>
/// Reads an optional --data folder from the arguments, builds a Player over it that writes to
/// standard output, and feeds it each line typed on standard input. This goes on until the player
/// is quitting, the engine asks to quit or input ends, and a final "quit" runs if the player was
/// not already quitting.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string dataDir = Player.DefaultDataDir;
        for (int i = 0; i < args.Length; i++)
        {
            // When --data appears more than once the last one wins, and a --data with nothing
            // after it is ignored.
            if (args[i] == "--data" && i + 1 < args.Length) dataDir = Path.GetFullPath(args[++i]);
        }
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        using (Player player = new Player(dataDir, Console.Out, Environment.TickCount))
        {
            Console.WriteLine("data folder: " + dataDir);
            Console.WriteLine("commands: tap NAME | set NAME VALUE | touch X Y | drag X1 Y1 X2 Y2 | key KEY | hold KEY N | wait N | pages | show PATH | quit");
            string line;
            while (!player.Quitting && !UnityEngine.Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                player.Run(line);
            }
            if (!player.Quitting) player.Run("quit");
        }
        return 0;
    }
}
