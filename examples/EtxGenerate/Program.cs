/*
 * Parses an event manifest and writes generated C# for it. It exits with 2 for wrong usage, 1 for
 * a parse or generation failure, and 0 on success.
 */
using System;
using UnityEtx;

// Plays the build step that turns a game's event manifest into C#:
// EtxGenerate <manifest.xce> <output.cs>
class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: EtxGenerate <manifest.xce> <output.cs>");
            return 2;
        }

        XCETemplates.InitializeTemplates();
        var xce = new XCEFile(true);
        if (!xce.ParseFile(args[0]))
        {
            foreach (var error in xce.Errors)
                Console.Error.WriteLine(error);
            return 1;
        }

        try
        {
            // Any exception from generation is reduced to its message and exit code 1. Parse
            // errors are reported earlier, from xce.Errors.
            new UnityCSLiveServicesDynamicEventWrapper(xce).Generate(args[1]);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
        Console.WriteLine("Wrote {0} events of {1} to {2}", xce.Events.Count, xce.Name, args[1]);
        return 0;
    }
}
