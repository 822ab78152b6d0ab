using System;

namespace OBMETRO.BRARIVEL.API.Readers
{
    /// <summary>
    /// Abstract base class for all SmartCard Objects
    /// </summary>
    internal abstract class SCObject
    {
        /// <summary>
        /// Plain state holder whose setters store values unchecked. This class does not keep IsOpen
        /// in step with Handle or Context.
        /// </summary>
        private UInt64 _handle;
        private bool _isOpen;
        private long _context;
        /// <summary>
        /// Null until a caller sets it.
        /// </summary>
        private string _lastError;

        /// <summary>
        /// Gets and Sets the Handle setting
        /// </summary>
        internal UInt64 Handle
        {
            get { return _handle; }
            set { _handle = value; }
        }

        /// <summary>
        /// Gets and Sets the IsOpen setting
        /// </summary>
        internal bool IsOpen
        {
            get { return _isOpen; }
            set { _isOpen = value; }
        }

        /// <summary>
        /// Gets and Sets the Context setting
        /// </summary>
        internal long Context
        {
            get { return _context; }
            set { _context = value; }
        }

        /// <summary>
        /// Gets and Sets the LastError setting
        /// </summary>
        internal string LastError
        {
            get { return _lastError; }
            set { _lastError = value; }
        }
    }
}
