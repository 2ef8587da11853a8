/*
 * Carries an exception and its error message as event data; both can be read or replaced through
 * properties after construction.
 */
using System;
using System.Linq;

namespace VideoScript
{
    /// <summary>
    /// Allows the propagation of exceptions from one class to another.
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {
        private Exception failureException;
        private String errorMessage;

        /// <summary>
        /// Leaves both fields null until the setters assign them.
        /// </summary>
        public ExceptionEventArgs() { }

        public ExceptionEventArgs(Exception exception, String theErrorMessage)
        {
            failureException = exception;
            errorMessage = theErrorMessage;
        }

        public Exception FailureException
        {
            get { return failureException; }
            set { failureException = value; }
        }

        public String ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        /// <summary>
        /// Nested, so callers refer to it as ExceptionEventArgs.EventHandler, apart from
        /// System.EventHandler.
        /// </summary>
        public delegate void EventHandler(object sender, ExceptionEventArgs e);
    }
}
