/*
 * Carries the outcome of an asynchronous web method call to its completion handler. The abstract
 * base keeps the call's results array beside the error, cancelled flag and user state held by
 * AsyncCompletedEventArgs. Result gives the first element only after any failure or cancellation
 * has been rethrown. Each derived class adds only a distinct type name for one web method and an
 * internal constructor. Only this assembly can create them, while handlers in any assembly can
 * read them.
 */
using System;
using System.ComponentModel;

namespace OBMETRO.BRARIVEL.API.WebService
{
    /// <summary>
    /// The result of an asynchronous web method call: Result is the method's return value.
    /// </summary>
    public abstract class WebMethodCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// The whole array from the call is kept, though Result exposes only index 0.
        /// </summary>
        private object[] results;

        /// <summary>
        /// When exception is set or cancelled is true, results is never read, because Result throws
        /// first. A null array is therefore harmless in those cases.
        /// </summary>
        protected WebMethodCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <summary>
        /// The value is typed as object, so handlers cast it to the web method's return type. For
        /// example, a Ping result is the int that Ping returns.
        /// </summary>
        public object Result
        {
            get
            {
                // RaiseExceptionIfNecessary throws a TargetInvocationException wrapping Error when
                // the call failed, or an InvalidOperationException when it was cancelled. Reading
                // Result is therefore where an asynchronous failure surfaces in the handler.
                this.RaiseExceptionIfNecessary();
                // After a successful call, an empty array throws IndexOutOfRangeException here and
                // a null one throws NullReferenceException.
                return this.results[0];
            }
        }
    }

    /// <summary>
    /// This class and every class after it pass all four arguments to the base unchanged. The
    /// internal constructor keeps creation within this assembly, and the separate type lets each
    /// web method's completed event have its own argument type.
    /// </summary>
    public class AuthUserPassCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal AuthUserPassCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class CardInsertedCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal CardInsertedCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class CheckComponentVersionsCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal CheckComponentVersionsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class DoHeartbeatCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal DoHeartbeatCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class EndCardPersonaliseCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal EndCardPersonaliseCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetCardATRDataCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal GetCardATRDataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetCardPrintDataCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal GetCardPrintDataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetNumJobsWaitingCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal GetNumJobsWaitingCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetNumPrintJobsWaitingCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal GetNumPrintJobsWaitingCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetPrintJobItemsCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal GetPrintJobItemsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetServerTimeCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal GetServerTimeCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetSkinCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal GetSkinCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class IsCardKnownCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal IsCardKnownCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    /// <summary>
    /// As with the others, Result is only the first value the call returned, so a caller must cast
    /// it to the int that Ping gives.
    /// </summary>
    public class PingCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal PingCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class ProcessCommandListResponseCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal ProcessCommandListResponseCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class ResetStationCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal ResetStationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class SelectAppletsByManagementCardCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal SelectAppletsByManagementCardCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class SetStationModeCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal SetStationModeCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    /// <summary>
    /// A new web method's completion type follows the same pattern: derive from the base and
    /// forward the constructor arguments.
    /// </summary>
    public class StartCardPersonaliseCompletedEventArgs : WebMethodCompletedEventArgs
    {
        internal StartCardPersonaliseCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
}
