using System;
using System.Security.Claims;

namespace BRASATEC.Application.Licensing
{
    /// <summary>
    /// EventArgs for when a sign in completes
    /// </summary>
    // ReSharper disable once ClassNeverInstantiated.Global
    public class SignInEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor -- initializes an instance of SignInEventArgs.
        /// If the error message is not empty, it is assumed the sign in was NOT successful.
        /// If the error message IS empty, it is assumed the sign in WAS successful.
        /// </summary>
        /// <param name="errormessage">The error or null if no error occurred.</param>
        public SignInEventArgs(string errormessage)
        {
            Success = string.IsNullOrEmpty(errormessage);
            ErrorMessage = errormessage;
        }

        /// <summary>
        /// Indicates if the Sign In was successful.
        /// </summary>
        public bool Success { get; private set; }

        /// <summary>
        /// The error or null if no error occurred.
        /// </summary>
        public string ErrorMessage { get; private set; }
    }
}
