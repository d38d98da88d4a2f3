using System;
using System.Globalization;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Plays the Unity player's part: registers the scenes and prefabs, loads Launch, then reads
    /// typed commands until the end of input:
    ///   wait SECONDS            play that much game time
    ///   click NAME              tap the active object of that name (a/b paths allowed)
    ///   drag NAME TARGET [SEC]  drag an object onto another, holding it there SEC seconds
    ///   quit                    stop (PlayerPrefs are saved, as Unity does on quit)
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            HeadlessPlayer.Reset();
            Scenes.Register();
            HeadlessPlayer.LoadScene("Launch");
            HeadlessPlayer.Step();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                if (words[0] == "quit") break;
                try
                {
                    Run(words);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
            }
            HeadlessPlayer.Quit();
        }

        static void Run(string[] words)
        {
            switch (words[0])
            {
                case "wait":
                    HeadlessPlayer.Print("> wait " + words[1]);
                    HeadlessPlayer.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "click":
                    HeadlessPlayer.Click(HeadlessPlayer.Find(words[1]));
                    break;
                case "drag":
                    float hold = words.Length > 3 ? float.Parse(words[3], CultureInfo.InvariantCulture) : 0;
                    HeadlessPlayer.Drag(HeadlessPlayer.Find(words[1]), HeadlessPlayer.Find(words[2]), hold);
                    break;
                default:
                    throw new ArgumentException("unknown command '" + words[0] + "' (wait, click, drag, quit)");
            }
        }
    }
}
