using System;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// Records the errors and events of the Designer's screens in the log of the business layer
    /// (the Infrastructure passed, else the one set here); without one it writes to the trace.
    /// The hotline's protocol service is not reached from here.
    /// </summary>
    public class ProtocolSender
    {
        private static readonly ProtocolSender _instance = new ProtocolSender();

        public static ProtocolSender Instance { get { return _instance; } }

        /// <summary>
        /// The infrastructure used when a call passes none.
        /// </summary>
        public static DesignerInfrastructure Infrastructure { get; set; }

        public void LogException(Exception ex)
        {
            LogException(ex, null, null);
        }

        public void LogException(Exception ex, DesignerInfrastructure infrastructure)
        {
            LogException(ex, infrastructure, null);
        }

        /// <param name="note">what the caller was doing</param>
        public void LogException(Exception ex, DesignerInfrastructure infrastructure, string note)
        {
            Write(infrastructure, LogRequestType.ltError, ex.GetType().FullName + ": " + ex.Message + (string.IsNullOrEmpty(note) ? "" : " (" + note + ")"), ex.ToString());
        }

        public void Logger(Exception ex, DesignerInfrastructure infrastructure)
        {
            LogException(ex, infrastructure, null);
        }

        public void LogEvent(string message)
        {
            LogEvent(message, null);
        }

        public void LogEvent(string message, DesignerInfrastructure infrastructure)
        {
            Write(infrastructure, LogRequestType.Event, message, null);
        }

        private static void Write(DesignerInfrastructure infrastructure, LogRequestType type, string message, string details)
        {
            DesignerInfrastructure target = infrastructure ?? Infrastructure;
            if (target == null || target.LogObject == null)
            {
                System.Diagnostics.Trace.WriteLine(message + (details == null ? "" : Environment.NewLine + details));
                return;
            }
            target.LogObject.WriteMessage(new MessageLogRequest(LogFileIdentifier.BusinessLayer, 1, message, details, DateTime.Now, type));
        }
    }
}
