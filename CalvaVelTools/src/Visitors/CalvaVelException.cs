/*
 * Abstract base for the script-checking exceptions. It offers the standard exception constructors
 * and a ScriptRegion marking where in the script the problem lies.
 */
using System;
using System.Runtime.Serialization;

namespace CalvaVel.Tools.Visitors
{
    public abstract class CalvaVelException : Exception
    {
        protected CalvaVelException(string message)
            : base(message)
        {
        }

        protected CalvaVelException()
        {
        }

        protected CalvaVelException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected CalvaVelException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Stays null unless a derived constructor assigns it. The protected setter means only
        /// subclasses can fill it in.
        /// </summary>
        public ScriptRegion Region { get; protected set; }
    }
}
