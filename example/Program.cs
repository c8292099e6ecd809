using System;
using System.IO;
using System.Linq;

/// <summary>
/// The start: loads the Menu scene, plays one command a line from standard input until it ends,
/// then quits the application. "development" starts a development build.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VendorAlpha", "TowTruck");
        var host = new Host(args.Contains("development"), dataPath);
        host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
            host.Run(line);
        host.Quit();
    }
}
