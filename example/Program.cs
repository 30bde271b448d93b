using System;
using System.IO;
using TalteLin.Utilities;
using TalteLin.Xml;

namespace TalteLin.Example
{
    /// <summary>
    /// What the example keeps in settings.xml between runs.
    /// </summary>
    public class Settings
    {
        public int Seed = 1;
        public int[] Weights = { 1, 1 };
    }

    /// <summary>
    /// Example.exe [SEED WEIGHT...]: keeps the seed and the weights in settings.xml, then rolls a
    /// chance table of those weights 1000 times with that seed and prints how often each came up.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            Settings settings = new Settings();
            XmlFile file;
            if (File.Exists("settings.xml"))
            {
                file = new XmlFile("settings.xml");
                file.FillObject("Settings", settings, true, true);
            }
            else
                file = new XmlFile();

            if (args.Length > 0)
            {
                settings.Seed = int.Parse(args[0]);
                settings.Weights = new int[args.Length - 1];
                for (int i = 1; i < args.Length; i++)
                    settings.Weights[i - 1] = int.Parse(args[i]);
            }
            file.DumpObject("Settings", settings, true);
            file.Save("settings.xml");

            Rand.Seed = settings.Seed;
            ChanceTable table = new ChanceTable(settings.Weights);
            int[] counts = new int[settings.Weights.Length];
            for (int i = 0; i < 1000; i++)
                counts[table.Roll()]++;

            Console.WriteLine("seed " + settings.Seed);
            for (int i = 0; i < counts.Length; i++)
                Console.WriteLine("chance " + i + ", weight " + settings.Weights[i] + ": " + counts[i] + " of 1000");
        }
    }
}
