// The example Play: does the host's part. It builds a game's objects as its scene would, runs the
// engine stand-in's player loop and reads typed commands, one a line, from standard input.
using System;
using System.Linq;

namespace Play
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: dotnet run --project example -- GAME [SEED]");
                Console.WriteLine("games: " + string.Join(" ", Scenes.Names()));
                return 0;
            }
            int seed = args.Length > 1 ? int.Parse(args[1]) : 0;
            if (!Scenes.Names().Contains(args[0]))
            {
                Console.WriteLine("no game named " + args[0] + "; games: " + string.Join(" ", Scenes.Names()));
                return 1;
            }
            Commands.Attach(Console.Out);
            Scenes.Build(args[0], seed);
            Commands.Settle();
            string line;
            while (!Commands.GameOver && (line = Console.In.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                Console.Write(Commands.Execute(line));
            }
            return 0;
        }
    }
}
