using System;
using System.IO;

namespace SmooshyHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string save = "save";
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--save")
                    save = args[i + 1];
            }
            Game.Start(Path.GetFullPath(save), "scn_master");
            Commands.Run(Console.In, Console.Out);
            return 0;
        }
    }
}
