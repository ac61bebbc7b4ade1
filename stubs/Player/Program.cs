// Stand-in for the Unity player's executable: starts the game and feeds it standard input, one device-input line at a time.
using System;

namespace MyPlanetEarth.Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.SetError(Console.Out);
            using GamePlayer player = new GamePlayer();
            player.Start(args.Length > 0 ? args[0] : Scenes.First);
            string line;
            while (!player.Ended && (line = Console.ReadLine()) != null)
            {
                player.Run(line);
            }
            player.Quit();
            return 0;
        }
    }
}
