/*
 * Tells whether two fixed sites answer an HTTP request within five seconds, and each property read
 * sends a new request.
 */
using System;
using System.Net;

namespace BRASATEC.Application.Update.Checking
{
    /// <summary>
    /// Checks that the account web site and the licence API site answer.
    /// </summary>
    public static class InternetServices
    {
        private const string AccountWebsite = "http://account.vendor.example";
        private const string LicenseApiWebsite = "http://licenseapi.vendor.example";

        public static bool IsAccountWebsiteAvailable => Answers(AccountWebsite);

        public static bool IsLicenseApiAvailable => Answers(LicenseApiWebsite);

        private static bool Answers(string url)
        {
            try
            {
                var request = WebRequest.Create(url);
                // The timeout is in milliseconds, so 5000 is five seconds.
                request.Timeout = 5000;
                using (request.GetResponse())
                    return true;
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // An HTTP error status such as 404 still carries a response, so the server counts
                // as reachable, and the response is disposed to release the connection.
                ex.Response.Dispose();
                return true;
            }
            catch (Exception)
            {
                // Timeouts, name-resolution failures and any other exception count as unavailable.
                return false;
            }
        }
    }
}
