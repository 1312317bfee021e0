/*
 * Tests sign-in, sign-out, pickup of the user file and licence lookups without a working account
 * service. Reachability is controlled through the global WebRequest.DefaultWebProxy: a loopback
 * port that nothing answers makes the service unreachable, and LocalProxy answers every request
 * with an empty 200. Record subscribes to the four licensing events and turns each into a short
 * string, so a test can compare the exact sequence published. xUnit disposes the test class after
 * each test, so Dispose puts back the proxy that was in place before the test changed it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using BRASATEC.Application.Licensing;
using SawtoothOpenId.Desktop.DataPersistence;
using SawtoothOpenId.Desktop.Models;
using Xunit;

namespace BRASATEC.Application.Licensing.Tests
{
    public class LicensingTests : IDisposable
    {
        /// <summary>
        /// Captured when the test class is constructed, before any test replaces the global proxy.
        /// </summary>
        readonly IWebProxy _previous = WebRequest.DefaultWebProxy;

        public void Dispose() => WebRequest.DefaultWebProxy = _previous;

        /// <summary>Points .NET's default web proxy at a listener on this machine that answers every request.</summary>
        sealed class LocalProxy : IDisposable
        {
            readonly HttpListener _listener = new HttpListener();
            /// <summary>
            /// LocalProxy keeps its own copy, so nested changes unwind in the order the proxies
            /// were set.
            /// </summary>
            readonly IWebProxy _previous = WebRequest.DefaultWebProxy;

            public LocalProxy()
            {
                // The random port in 20000 to 39999 makes a clash with another listener less
                // likely; Start fails if the prefix is already taken.
                var port = new Random().Next(20000, 40000);
                _listener.Prefixes.Add($"http://*:{port}/");
                _listener.Start();
                Task.Run(async () =>
                {
                    // Answers requests until the listener is closed; after that GetContextAsync
                    // throws, and the catch ends the loop.
                    while (_listener.IsListening)
                    {
                        try { var c = await _listener.GetContextAsync(); c.Response.StatusCode = 200; c.Response.Close(); }
                        catch { return; }
                    }
                });
                WebRequest.DefaultWebProxy = new WebProxy($"http://127.0.0.1:{port}/");
            }

            public void Dispose()
            {
                // Restores the proxy seen at construction, then closes the listener, which also
                // ends the accept loop.
                WebRequest.DefaultWebProxy = _previous;
                _listener.Close();
            }
        }

        static List<string> Record(Licensing licensing)
        {
            var events = new List<string>();
            // Error events carry their message, so the recorded string holds the exact text that
            // SignIn reported.
            licensing.Events.GetEvent<LicensingErrorEvent>().Subscribe(m => events.Add("error: " + m));
            licensing.Events.GetEvent<SignInWindowClosedEvent>().Subscribe(() => events.Add("closed"));
            licensing.Events.GetEvent<UserSignedInEvent>().Subscribe(() => events.Add("signed in"));
            licensing.Events.GetEvent<UserSignedOutEvent>().Subscribe(() => events.Add("signed out"));
            return events;
        }

        [Fact]
        public async Task SignInIsRefusedAndSignOutPublishes()
        {
            // Port 9 on the loopback address serves as a proxy that nothing is expected to answer,
            // so SignIn fails to connect and publishes CannotReachAccountMessage through the error
            // event.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9/");
            using (var licensing = new Licensing(CultureInfo.InvariantCulture))
            {
                var events = Record(licensing);
                Assert.False(licensing.IsUserSignedIn);
                await licensing.SignIn(null);
                Assert.Equal(new[] { "error: " + Licensing.CannotReachAccountMessage }, events);

                events.Clear();
                using (new LocalProxy())
                    await licensing.SignIn(null);
                Assert.Equal(new[] { "closed" }, events);
                Assert.False(licensing.IsUserSignedIn);

                events.Clear();
                // UserSigningOut acts as a veto: returning false cancels SignOut without any
                // event, and returning true lets it publish "signed out".
                licensing.UserSigningOut = () => false;
                licensing.SignOut();
                Assert.Empty(events);
                licensing.UserSigningOut = () => true;
                licensing.SignOut();
                Assert.Equal(new[] { "signed out" }, events);
            }
        }

        // Nobody signed in: UserName throws under Mono (platform.md), so it is read as null.
        static string Name(Licensing licensing) { try { return licensing.UserName; } catch (NullReferenceException) { return null; } }

        [Fact]
        public void PicksUpAUserFileWrittenByAnotherInstance()
        {
            // Writes the user record through the same encrypted store and entry name that the
            // licensing client watches, as another running instance would.
            var store = new PersistEncryptedJson(new DpApiDataProtector(), "SawtoothAccountClient");
            using (var licensing = new Licensing())
            {
                try
                {
                    store.Store("sawtoothaccountuser", new[] { Tuple.Create("email", "ann@example.com") });
                    var waited = System.Diagnostics.Stopwatch.StartNew();
                    // Polls every 100 ms for up to 10 s, because the client picks up the file
                    // change asynchronously.
                    while (Name(licensing) == null && waited.ElapsedMilliseconds < 10000)
                        System.Threading.Thread.Sleep(100);
                    Assert.Equal("ann@example.com", licensing.UserName);
                }
                finally
                {
                    // Deletes the record even if the assertion fails, so later runs start with
                    // nobody signed in.
                    store.Delete("sawtoothaccountuser");
                }
            }
        }

        [Fact]
        public async Task LicenceInformationStaysBehindTheCheck()
        {
            using (var licensing = new Licensing())
                Assert.Null(await licensing.GetLicenseInfoAsync("PRODUCT"));

            var current = new License { ProductID = "PRODUCT", Expiration = DateTime.Now.AddDays(30) };
            var expired = new License { ProductID = "PRODUCT", Expiration = new DateTime(2020, 3, 31) };
            // A licence that expires 30 days from now is current; one whose expiration has passed
            // is not.
            Assert.True(current.IsCurrent());
            Assert.False(expired.IsCurrent());
            // The expiration is formatted with the culture's short date pattern: day.month.year
            // with padding for de-DE, and month/day/year without padding for en-US.
            Assert.Equal("31.03.2020", expired.GetLocalizedExpirationString(new CultureInfo("de-DE")));
            Assert.Equal("3/31/2020", expired.GetLocalizedExpirationString(new CultureInfo("en-US")));
        }
    }
}
