/*
 * Seeds Unity's random generator from the first argument, 0 if none, then feeds each trimmed input
 * line to Host.Act until input ends; a line with too few words or a bad number prints the usage.
 */
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        UnityEngine.Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 0);
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Host.Act(line.Trim());
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine($"Cannot read '{line}': click NAME, toggle NAME on|off, type NAME TEXT, press|drag NAME X Y, release NAME, axis H V, tilt X Y, wait SECONDS, look.");
            }
        }
    }
}
