// Stand-in for the dashboard's status library (the dashboard is a host program we do not have).
// It knows only this machine's own session, which is a normal session, not a remote-app one.
using System;
using System.Diagnostics;

namespace Microsoft.WindowsServerSolutions.MultipointServer.AdminUI.Library
{
    public class WmsStatus
    {
        public bool IsRail { get; private set; }
    }

    public class WmsStatusManager
    {
        static readonly WmsStatusManager singleton = new WmsStatusManager();

        public static WmsStatusManager Singleton
        {
            get { return singleton; }
        }

        /// <summary>
        /// The status of the session on that computer, or null for any session but this
        /// process's own.
        /// </summary>
        [CLSCompliant(false)]
        public WmsStatus GetExistingStatusBySessionId(string computerName, uint sessionId)
        {
            bool thisMachine = String.Equals(computerName, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                || computerName.StartsWith(Environment.MachineName + ".", StringComparison.OrdinalIgnoreCase);
            if (!thisMachine || sessionId != (uint)Process.GetCurrentProcess().SessionId)
            {
                return null;
            }
            return new WmsStatus();
        }
    }
}
