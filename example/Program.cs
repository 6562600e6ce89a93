/*
 * Entry point that picks an example from the first argument and checks the argument count that
 * example needs. A known name with the right count runs the example and returns 0. No arguments,
 * an unknown name, or a wrong count prints a usage line to standard error and returns 1.
 */
using System;
using System.Threading.Tasks;

namespace Example
{
    /// <summary>
    /// The short example of each part: the first argument names the part, the rest are input files.
    /// </summary>
    public static partial class Program
    {
        public static async Task<int> Main(string[] args)
        {
            // With no arguments, no case can match, so control goes to default.
            switch (args.Length > 0 ? args[0] : string.Empty)
            {
                case "csv" when args.Length == 4:
                    await Csv(args[1], args[2], args[3]);
                    return 0;
                case "migrate" when args.Length == 2:
                    Migrate(args[1]);
                    return 0;
                case "loose" when args.Length == 2:
                    Loose(args[1]);
                    return 0;
                case "report" when args.Length == 5:
                    await Report(args[1], args[2], args[3], args[4]);
                    return 0;
                // The fourth argument of "rulebase" is optional; with only three arguments the
                // attribute is null and no decision report is printed.
                case "rulebase" when args.Length == 3 || args.Length == 4:
                    Rulebase(args[1], args[2], args.Length == 4 ? args[3] : null);
                    return 0;
                default:
                    Console.Error.WriteLine("usage: see README.md");
                    return 1;
            }
        }
    }
}
