// Starts the game in the example host: dotnet run --project example -- [SCRIPT] [--wav FILE]
// Each script line is "SECONDS KEYS": those keys held for that many seconds, Unity key names
// joined by '+', or '-' for none. Lines starting with # are comments. Without a script file the
// lines come from standard input.
using System;
using System.Globalization;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        string script = null, wav = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--wav") wav = args[++i];
            else script = args[i];
        }
        Host host = new Host(Console.Out, wav != null);
        TextReader input = script == null ? Console.In : new StreamReader(script);
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            int space = line.IndexOf(' ');
            string keys = space < 0 ? "-" : line.Substring(space + 1).Trim();
            float seconds = float.Parse(space < 0 ? line : line.Substring(0, space), CultureInfo.InvariantCulture);
            host.Run(seconds, keys == "-" ? new string[0] : keys.Split('+'));
        }
        if (wav != null) host.WriteWav(wav);
    }
}
