// Stand-in for Microsoft.SharedComputing.Utils, a library of the host platform that no package
// registry serves: the event log writes to standard error, and the shutdown flag is held here.
using System;
using System.Globalization;

namespace Microsoft.SharedComputing.Utils
{
    public enum EventLevel
    {
        Error = 2,
        Informational = 4,
    }

    public static class EventLog
    {
        /// <summary>
        /// Writes the event as one line to standard error.
        /// </summary>
        public static void EventWrite(EventLevel level, int code, string message)
        {
            System.Console.Error.WriteLine(String.Format(CultureInfo.InvariantCulture, "{0} {1}: {2}", level, code, message));
        }
    }

    public class ShutdownManager
    {
        static readonly ShutdownManager singleton = new ShutdownManager();

        public static ShutdownManager Singleton
        {
            get { return singleton; }
        }

        public bool IsShuttingDown { get; set; }
    }
}
