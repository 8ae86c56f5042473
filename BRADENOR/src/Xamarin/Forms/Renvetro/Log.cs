/*
 * Offers static logging entry points for exceptions, warnings, info and debug messages, plus a
 * Console helper that joins its arguments into one line.
 */
using System;
using System.Text;

namespace Xamarin.Forms.Renvetro {

    public static class Log {

        public static void LogException(Exception ex) {

        }
        
        public static void LogWarning(string warning) {

        }
        
        public static void LogInfo(string info) {

        }
        
        public static void LogDebug(string debug) {

        }

        public static void Console(params object[] args)
        {
            var sb = new StringBuilder(args.Length);
            foreach (var arg in args)
            {
                // A null argument appears as the word NULL, so each argument keeps its place in
                // the line. Every entry, including the last one, is followed by a space.
                if (arg == null)
                {
                    sb.Append("NULL ");
                    continue;
                }
                sb.Append(arg.ToString());
                sb.Append(" ");
            }
            var toWrite = sb.ToString();
        }
    }
}
