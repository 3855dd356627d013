using System;

/// <summary>
/// The start: Player.exe NAME makes the screen or level NAME, then runs the commands read from
/// standard input, one a line, until it ends.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: Player.exe NAME   (options, options_ios, language_options, pause, message_dialog, bonus, 17_mg_net)");
            return 2;
        }
        Game.Start(args[0]);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Game.Run(line));
        }
        return 0;
    }
}
