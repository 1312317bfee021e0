using System;

namespace BRASATEC.Application.Licensing
{
    /// <summary>
    /// EventArgs for when an error occurs
    /// </summary>
    // ReSharper disable once ClassNeverInstantiated.Global
    public class LicensingErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor -- initializes an instance of LicensingErrorEventArgs.
        /// </summary>
        /// <param name="errormessage">The error or null if no error occurred.</param>
        public LicensingErrorEventArgs(string errormessage)
        {
            ErrorMessage = errormessage;
        }

        /// <summary>
        /// The error or null if no error occurred.
        /// </summary>
        public string ErrorMessage { get; private set; }
    }
}
