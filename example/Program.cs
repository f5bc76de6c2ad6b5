// The start: sets the host up from the command line (--data DIR, --debug, --android), builds
// scene 0 and runs the commands read from standard input, one a line, until quit.
using System;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = "example-data";
            bool debug = false;
            bool android = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) { data = args[++i]; }
                else if (args[i] == "--debug") { debug = true; }
                else if (args[i] == "--android") { android = true; }
                else
                {
                    Console.Error.WriteLine("usage: Example [--data DIR] [--debug] [--android]");
                    return 2;
                }
            }
            Host.Start(data, debug, android);
            string line;
            while (!Host.Done && (line = Console.ReadLine()) != null)
            {
                Commands.Run(line);
            }
            return 0;
        }
    }
}
