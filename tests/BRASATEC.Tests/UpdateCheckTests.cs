/*
 * Exercises the web update check against a local UpdateServer built from a temporary versions file
 * that lists two products. The constructor routes every WebRequest through that server's proxy. It
 * also installs a certificate callback that sets _secured only when the presented certificate's
 * hash matches the server's, so a test can assert that a request went over HTTPS. Dispose puts
 * both process-wide settings back. The tests cover update lookup, download and history links, the
 * obsolete URL-based overload, and version ordering.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using BRASATEC.Application;
using Xunit;

namespace BRASATEC.Tests
{
    public class UpdateCheckTests : IDisposable
    {
        readonly UpdateServer.UpdateServer _server;
        /// <summary>
        /// Field initializers run before the constructor body, so these two capture the
        /// process-wide proxy and callback before the constructor replaces them.
        /// </summary>
        readonly IWebProxy _previous = WebRequest.DefaultWebProxy;
        readonly RemoteCertificateValidationCallback _previousValidation = ServicePointManager.ServerCertificateValidationCallback;
        bool _secured;

        public UpdateCheckTests()
        {
            var versions = Path.GetTempFileName();
            File.WriteAllText(versions, @"<versions>
  <product name=""MYTOOL"" latest=""2.5.1"" description=""New charts"" history=""http://downloads.example/mytool/history.html""
           download=""http://downloads.example/mytool/MYTOOL.zip"" updatetext=""2.5.1 adds new charts."" />
  <product name=""OTHER"" latest=""9.0.0"" description=""x"" history=""h"" download=""d"" updatetext=""other text"" />
</versions>");
            // Random.Next excludes its upper bound, so the port lies between 41000 and 48999.
            _server = new UpdateServer.UpdateServer(versions, new Random().Next(41000, 49000));
            WebRequest.DefaultWebProxy = _server.Proxy;
            // the stand-in's made-up certificate is trusted here, and nothing else
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
                _secured = certificate.GetCertHashString() == _server.Certificate.GetCertHashString();
        }

        public void Dispose()
        {
            // Both settings are static, so without restoring them, later tests in the same process
            // would still go through this server's proxy and callback.
            WebRequest.DefaultWebProxy = _previous;
            ServicePointManager.ServerCertificateValidationCallback = _previousValidation;
            _server.Dispose();
        }

        [Fact]
        public void CheckForUpdateFindsUpdatesForOldVersionsOnly()
        {
            // The asked name differs from MYTOOL in case and hyphen, yet the lookup is expected to
            // find it. 2.4.9 is older than 2.5.1, so Update is filled.
            var old = WebUpdateCheck.CheckForUpdate("My-Tool", "2.4.9");
            Assert.Equal("MYTOOL", old.Product);
            Assert.Equal("2.5.1", old.Update.Version);
            Assert.Equal("New charts", old.Latest.Description);
            Assert.True(_secured); // asked over https
            Assert.Null(WebUpdateCheck.CheckForUpdate("MYTOOL", "2.5.1").Update);
            Assert.Null(WebUpdateCheck.CheckForUpdate("UNKNOWN", "1.0.0"));
        }

        [Fact]
        public void DownloadAndHistoryLinks()
        {
            Assert.Equal("http://downloads.example/mytool/MYTOOL.zip", WebUpdateCheck.GetDownloadLink("mytool", "1.0.0"));
            Assert.True(_secured);
            // Cleared so that the next assertion reflects a handshake made by the history lookup,
            // not one left over from the download lookup.
            _secured = false;
            Assert.Equal("http://downloads.example/mytool/history.html", WebUpdateCheck.GetHistoryLink("mytool", "2.5.1"));
            Assert.True(_secured);
        }

        [Fact]
        public void ObsoleteCheckReadsTheAskedProductOnly()
        {
            var url = $"http://127.0.0.1:{_server.Port}/versions.xml";
#pragma warning disable 612
            Assert.True(WebUpdateCheck.CheckForUpdate(url, "MYTOOL", "2.5.0", out string text));
            Assert.Equal("2.5.1 adds new charts.", text);
            Assert.False(WebUpdateCheck.CheckForUpdate(url, "MYTOOL", "2.5.1", out text));
            // A missing file is expected to yield false rather than an exception.
            Assert.False(WebUpdateCheck.CheckForUpdate($"http://127.0.0.1:{_server.Port}/missing.xml", "MYTOOL", "1.0.0", out text));
#pragma warning restore 612
        }

        [Fact]
        public void CompareVersionsOrdersVersions()
        {
            // Components compare as numbers, so 9 < 10 puts 1.9.3 first. 3.1 equals 3.1.0, so an
            // absent component acts as 0.
            Assert.Equal(-1, WebUpdateCheck.CompareVersions("1.9.3", "1.10.0"));
            Assert.Equal(1, WebUpdateCheck.CompareVersions("2.0", "1.99.99"));
            Assert.Equal(0, WebUpdateCheck.CompareVersions("3.1", "3.1.0"));
        }
    }
}
