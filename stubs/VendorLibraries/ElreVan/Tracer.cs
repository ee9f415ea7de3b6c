/*
 * The trace log of the vendor utilities, written for this project from its callers: entry, exit,
 * message and exception lines, each with a time stamp and the calling method, appended to
 * Trace.log beside this assembly. Nothing is written unless debugging is on
 * (Constants.isDebugEnabled), so the calls that are not gated on the flag cost a check only.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UserPasswordSelfServiceCommon;

namespace ElreVan.Utilities
{
    public static class Tracer
    {
        private static readonly object sync = new object();

        public static void LogEntrace(params object[] args)
        {
            Write("Enter", Join(args));
        }

        public static void LogExit(params object[] retVals)
        {
            Write("Exit", Join(retVals));
        }

        public static void Log(string formatOrMessage, params object[] args)
        {
            string text = formatOrMessage;
            if (args != null && args.Length > 0)
            {
                try { text = string.Format(formatOrMessage, args); }
                catch (FormatException) { text = formatOrMessage + " " + Join(args); }
            }
            Write("Log", text);
        }

        public static void LogException(Exception ex)
        {
            Write("Exception", ex == null ? string.Empty : ex.ToString());
        }

        private static string Join(object[] values)
        {
            return values == null ? string.Empty : string.Join(", ", values.Select(v => v == null ? "null" : v.ToString()));
        }

        private static void Write(string kind, string text)
        {
            if (!Constants.isDebugEnabled)
                return;
            // Frame 0 is Write, 1 the public method, 2 its caller.
            var method = new StackFrame(2, false).GetMethod();
            string caller = method == null ? string.Empty : method.DeclaringType + "." + method.Name;
            string line = string.Format("{0:O} {1} {2}: {3}", DateTime.Now, kind, caller, text);
            try
            {
                lock (sync)
                    File.AppendAllText(Path.Combine(Constants.XmlDirPath, "Trace.log"), line + Environment.NewLine);
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }
    }
}
