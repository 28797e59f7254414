using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
    /// <summary>Builds the scene, then reads one command a line from standard input (see README).</summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Scene.Build();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string output = Commands.Run(line);
                if (output == null) break;
                if (output.Length > 0) Console.WriteLine(output);
            }
        }
    }
}
