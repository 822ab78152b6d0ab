using System;
using System.Windows;

namespace TelviVia.Utils
{
    /// <summary>
    /// Reports a failure where it happens rather than being thrown: building one shows the operator
    /// a message box when show is set, and writes the message to the app's log when log is set.
    /// </summary>
    public class SoldarixException : Exception
    {
        public SoldarixException(Exception ex, bool show, bool log)
            : this(ex.Message, ex, show, log)
        {
        }

        public SoldarixException(string msg, Exception ex)
            : this(msg, ex, true, true)
        {
        }

        public SoldarixException(string msg, bool show, bool log)
            : this(msg, null, show, log)
        {
        }

        public SoldarixException(string msg, Exception ex, bool show, bool log)
            : base(msg, ex)
        {
            string text = ex == null || ex.Message == msg ? msg : msg + Environment.NewLine + ex.Message;
            if (log)
            {
                HelperMethods.UpdateLogFile("SoldarixException: " + text + (ex == null ? "" : Environment.NewLine + ex.StackTrace));
            }
            if (show)
            {
                Show(text);
            }
        }

        /// <summary>
        /// Kept apart so that an exception that is only logged never loads the window libraries.
        /// </summary>
        private static void Show(string text)
        {
            MessageBox.Show(text, "Soldarix/Syrovex App", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
