/*
 * Signs a desktop user in through an OpenID Connect authorization code flow and fetches that
 * user's product licenses. Claims, the last license list and a device id are kept in a persistence
 * store. The constructor restores stored claims, makes sure a device id exists and watches the
 * store's folder, so a user file written elsewhere reloads the principal. SignIn and
 * GetLicenseInfoAsync report most outcomes as Prism events on Events rather than as exceptions.
 * The _usersigninevent flag stops the watcher from reloading while this instance writes its own
 * user file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.Client;
using Prism.Events;
using SawtoothOpenId;
using SawtoothOpenId.Configuration;
using SawtoothOpenId.Desktop;
using SawtoothOpenId.Desktop.ClientApi;
using SawtoothOpenId.Desktop.DataPersistence;
using SawtoothOpenId.Desktop.Models;
using SawtoothOpenId.Extensions;
using BRASATEC.Application.Update.Checking;

namespace BRASATEC.Application.Licensing
{
    public interface ILicensing : IDisposable
    {
        Task SignIn(object parentwindow);
        void SignOut();
        string ContactId { get; }
        bool IsUserSignedIn { get; }
        CultureInfo Locale { get; }
        DateTime? SignInExpiration { get; }
        string UserName { get; }
        /// <summary>
        /// Consulted by SignOut, where only an explicit false return cancels the sign-out; a null
        /// callback or true lets it proceed.
        /// </summary>
        Func<bool> UserSigningOut { get; set; }
        /// <summary>
        /// In Licensing this returns null when nobody is signed in, otherwise licenses filtered by
        /// product id and verification.
        /// </summary>
        Task<IEnumerable<License>> GetLicenseInfoAsync(params string[] productids);
        IEventAggregator Events { get; }
    }

    /// <summary>
    /// Published on Events: successful sign-in, sign-in window closed without a response, sign-out,
    /// and an error carrying its message text.
    /// </summary>
    public class UserSignedInEvent  : PubSubEvent { }
    public class SignInWindowClosedEvent : PubSubEvent { }
    public class UserSignedOutEvent : PubSubEvent { }
    public class LicensingErrorEvent : PubSubEvent<string> { }

    public static class SawtoothOpenIdLicenseExtensions
    {
        /// <summary>
        /// Uses a strict comparison against local time, so a license whose Expiration equals the
        /// current moment is already not current.
        /// </summary>
        public static bool IsCurrent(this License license) => DateTime.Now < license.Expiration;
        /// <summary>
        /// Formats with the culture's short date pattern, so the same date renders differently per
        /// locale.
        /// </summary>
        public static string GetLocalizedExpirationString(this License license, CultureInfo locale) => license.Expiration.ToString("d", locale);
    }

    public class Licensing : ILicensing
    {
        /// <summary>
        /// Published through LicensingErrorEvent; the suffix says the software will close, but any
        /// closing is left to subscribers.
        /// </summary>
        public static readonly string CannotReachLicenseApiMessage = $"Unable to reach http://licenseapi.vendor.example to validate your licenses. {ConnectivityMessageSuffix}";
        public static readonly string CannotReachAccountMessage = $"Unable to reach http://account.vendor.example to sign in. {ConnectivityMessageSuffix}";

        /// <summary>
        /// Keys into the persistence store; the watcher compares changed file names with
        /// PersistUserInfoKey, so it relies on the stored file being named after its key.
        /// </summary>
        private const string PersistUserInfoKey = "sawtoothaccountuser";
        private const string PersistLicenseInfoKey = "userlicenses";
        private const string PersistDeviceIdKey = "device";

        private const string SawtoothAccountClientFolderName = "SawtoothAccountClient";

        private const string ConnectivityMessageSuffix = "Make sure you are connected to the internet and your firewall is not blocking this site. See http://vendor.example/1655 for more information.\n\nThe software will now close.";

        /// <summary>
        /// The thread principal captured at construction; it is the base for the anonymous
        /// principal after sign-out or a failed load.
        /// </summary>
        private readonly IPrincipal _genericPrincipal;
        /// <summary>
        /// Replaced as a whole on every change rather than modified, so readers always see one
        /// complete claim set.
        /// </summary>
        private ClaimsPrincipal _userPrincipal;

        private IPersistData _persistData;

        private readonly OpenIdSettings _openIdSettings;
        private readonly OidcDesktopClient _desktopClient;

        private readonly string _deviceid;
        /// <summary>
        /// True while SignIn runs or claims are being saved, so the watcher ignores writes this
        /// instance makes itself.
        /// </summary>
        private bool _usersigninevent;

        private FileSystemWatcher _monitor;

        public IEventAggregator Events { get; } = new EventAggregator();

        public Licensing(CultureInfo locale = null)
        {
            // A null locale falls back to the invariant culture.
            _locale = locale ?? CultureInfo.InvariantCulture;
            Locale = _locale;

            _genericPrincipal = Thread.CurrentPrincipal;
            // Until stored claims load, the name and claims come from the wrapped thread
            // principal.
            _userPrincipal = new ClaimsPrincipal(_genericPrincipal);
            _persistData = new PersistEncryptedJson(new DpApiDataProtector(), SawtoothAccountClientFolderName);
            _openIdSettings = new OpenIdSettings(ConfigFileType.Desktop);

            _desktopClient = new OidcDesktopClient(_openIdSettings);

            try
            {
                GetUserInfoFromDisk();
            }
            catch
            {
                // Stored user data that cannot be read resets to anonymous and deletes user and
                // license entries, so the same bad data is not read again on the next start.
                _userPrincipal = new ClaimsPrincipal(_genericPrincipal);
                _persistData.Delete(PersistUserInfoKey);
                _persistData.Delete(PersistLicenseInfoKey);
            }

            try
            {
                // Get the Device Id
                if (_persistData.Exists(PersistDeviceIdKey))
                {
                    // The id is created once and reused across runs, so the license server
                    // receives the same device id each time.
                    _deviceid = _persistData.Retrieve<string>(PersistDeviceIdKey);
                }
                else
                {
                    _deviceid = Guid.NewGuid().ToString();
                    _persistData.Store(PersistDeviceIdKey, _deviceid);
                }
            }
            catch (Exception ae)
            {
                Trace.WriteLine($"{DateTime.Now} - There was a problem finding or creating a device id. Message - {ae.Message}");

                // Just get a random one if there was a problem
                _deviceid = Guid.NewGuid().ToString();
                _persistData.Store(PersistDeviceIdKey, _deviceid);
            }

            // FileSystemWatcher raises Changed on a thread-pool thread, so the handler can replace
            // _userPrincipal while other members are reading it.
            _monitor = new FileSystemWatcher(_persistData.BasePath);

            // Monitor for the user id file changing
            _monitor.Changed += (o, e) =>
            {
                if (e.Name == PersistUserInfoKey && !_usersigninevent)
                {
                    GetUserInfoFromDisk();
                }
            };
            _monitor.EnableRaisingEvents = true;
        }

        private void GetUserInfoFromDisk()
        {
            // Get the user's info if it is there
            if (_persistData.Exists(PersistUserInfoKey))
            {
                // Claims are stored as string pairs and converted back here.
                var claims = _persistData.Retrieve<IEnumerable<Tuple<string,string>>>(PersistUserInfoKey).ToClaims();

                CreatePrincipal(claims);
            }
        }

        public Func<bool> UserSigningOut { get; set; }

        /// <summary>
        /// Gets the user name, or string.Empty if user not yet logged in.
        /// </summary>
        public string UserName
        {
            get
            {
                // CreatePrincipal makes "email" the name claim type, so this is the email claim
                // once a user has signed in.
                return _userPrincipal.Identity.Name;
            }
        }

        /// <summary>
        /// Gets the ContactId for the currently signed in user. Null if no ContactId is includes
        /// In the claims.
        /// </summary>
        public string ContactId
        {
            get
            {
                return _userPrincipal.GetContactId();
            }
        }

        public DateTime? SignInExpiration
        {
            get
            {
                // Read from the claims; null when the claim is missing.
                return _userPrincipal.GetRefreshTokenExpiresAt();
            }
        }

        private bool UserInfoKeyExists
        {
            get
            {
                return _persistData.Exists(PersistUserInfoKey);
            }
        }

        private bool SignInExpirationValid
        {
            get
            {
                // Compared with UtcNow, so the stored expiry is treated as UTC; a missing expiry
                // counts as not valid.
                if (SignInExpiration is DateTime tr)
                {
                    return DateTime.UtcNow <= tr;
                }

                return false;
            }
        }

        public bool IsUserSignedIn
        {
            get
            {
                // Both the stored user entry and an unexpired sign-in are required, so SignOut
                // deleting the entry is enough to make this false.
                return UserInfoKeyExists && SignInExpirationValid;
            }
        }

        public CultureInfo Locale { get; private set; }

        private readonly CultureInfo _locale;

        public async Task SignIn(object parentwindow)
        {
            try
            {
                // Set first so the finally block clears it on every exit, including the early
                // return.
                _usersigninevent = true;

                if (!InternetServices.IsAccountWebsiteAvailable)
                {
                    Trace.WriteLine($"{DateTime.Now} Licensing error event called due to no connection to account.");
                    // No connection is reported as an error event and the method returns normally.
                    Events.GetEvent<LicensingErrorEvent>().Publish(CannotReachAccountMessage);
                    return;
                }

                // Get the nonce
                var state = NonceGenerator.Generate(36);
                var nonce = NonceGenerator.Generate(36);

                Trace.WriteLine($"{DateTime.Now} Creating code flow.");
                AuthorizeResponse response = _desktopClient.CreateCodeFlow(state, nonce, parentwindow);

                // A null response is treated as the user closing the sign-in window.
                if (response != null)
                {
                    try
                    {
                        Trace.WriteLine($"{DateTime.Now} Validating Sign in.");
                        SignInValidationInfo result = await _desktopClient.ValidateSignInAsync(state, nonce, response);

                        if (!string.IsNullOrEmpty(result.Error))
                        {
                            // Thrown into the inner catch, so validation errors become a
                            // LicensingErrorEvent like any other failure there.
                            throw new Exception(result.Error);
                        }

                        Trace.WriteLine($"{DateTime.Now} Validated Sign in -- no errors.");

                        // Claims are saved before the event, so subscribers already see
                        // IsUserSignedIn as true.
                        SignInSuccessSaveUserInfo(result.Claims);

                        Trace.WriteLine($"{DateTime.Now} Validating Sign in -- sending usersignedin event.");
                        Events.GetEvent<UserSignedInEvent>().Publish();
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine($"{DateTime.Now} Validating Sign in -- exception thrown {ex.Message}.");
                        Events.GetEvent<LicensingErrorEvent>().Publish(ex.Message);
                    }
                }
                else
                {
                    // The user cancelled
                    Trace.WriteLine($"{DateTime.Now} Send closing window event.");
                    Events.GetEvent<SignInWindowClosedEvent>().Publish();
                }
            }
            catch (Exception ex)
            {
                // Only exceptions outside validation, such as from CreateCodeFlow, reach here;
                // they are logged and rethrown to the caller.
                Trace.WriteLine($"{DateTime.Now} Exception!!!!!! {ex}");
                throw;
            }
            finally
            {
                _usersigninevent = false;
            }
        }

        public void SignOut()
        {
            if (UserSigningOut?.Invoke() == false)
            {
                return;
            }

            // Resets to anonymous and removes both stored entries before announcing the sign-out.
            _userPrincipal = new ClaimsPrincipal(_genericPrincipal);
            _persistData.Delete(PersistUserInfoKey);
            _persistData.Delete(PersistLicenseInfoKey);

            Events.GetEvent<UserSignedOutEvent>().Publish();
        }

        /// <summary>
        /// Returns the access token for use in getting information or updates if there is a user signed in,
        /// else returns null.
        /// </summary>
        /// <returns>The access token to be used in requesting info or updates or null if the user
        /// is not signed in.</returns>
        public string GetAccessToken()
        {
            if (IsUserSignedIn)
            {
                return _userPrincipal.GetAccessToken();
            }

            return null;
        }

        /// <summary>
        /// Gets the licenses that match the productid if there is a user signed in, else it returns null.
        /// </summary>
        public async Task<IEnumerable<License>> GetLicenseInfoAsync(params string[] productids)
        {
            // Returns null rather than an empty list when nobody is signed in.
            if (IsUserSignedIn)
            {
                var licenses = await GetLicenses(productids).ConfigureAwait(false);

                return licenses;
            }

            return null;
        }

        private void SignInSuccessSaveUserInfo(IEnumerable<Claim> claims)
        {
            // The previous flag value is restored afterwards: called from SignIn it stays true,
            // called from a token refresh it returns to false.
            var usersigninevent = _usersigninevent;
            _usersigninevent = true;

            CreatePrincipal(claims);

            // Store the user id json
            _persistData.Store(PersistUserInfoKey, claims.ToTuples());

            _usersigninevent = usersigninevent;
        }

        private void CreatePrincipal(IEnumerable<Claim> claims)
        {
            // "AuthorizationCode" as the authentication type makes the identity authenticated;
            // "email" and "role" set the name and role claim types.
            var id = new ClaimsIdentity(claims, "AuthorizationCode", "email", "role");

            _userPrincipal = new ClaimsPrincipal(id);
        }

        /// <summary>
        /// Tries the server first, falls back to the stored copy, then filters by product id and
        /// signature check.
        /// </summary>
        private async Task<IEnumerable<License>> GetLicenses(params string[] productids)
        {
            IEnumerable<License> licensesfromdisk = null;
            IEnumerable<License> licensesfromserver = null;
            var camefromcache = false;

            try
            {
                if (InternetServices.IsAccountWebsiteAvailable)
                {
                    Trace.WriteLine($"{DateTime.Now} GetLicenses GetLicensesFromServer.");
                    GetLicensesModel model = await GetLicensesFromServer();
                    camefromcache = model.LicensesCameFromCache;

                    if (model != null)
                    {
                        Trace.WriteLine($"{DateTime.Now} Got licenses.");

                        // Store the new set
                        licensesfromserver = model.Licenses;

                        // An empty list served from the server's cache is not written, so it
                        // cannot overwrite a stored non-empty list; a fresh list is always
                        // written, even if empty.
                        if (!camefromcache || licensesfromserver.Any())
                        {
                            WriteLicensesToDisk(licensesfromserver);
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException e)
            {
                // An expired sign-in from GetLicenseApi returns empty at once, without falling
                // back to the stored copy.
                Trace.WriteLine($"{DateTime.Now} {"GetLicenses"} error unauthorized access exception: {e}");
                Events.GetEvent<LicensingErrorEvent>().Publish(e.Message);
                return Enumerable.Empty<License>();
            }
            catch (SawtoothOpenIdException e)
            {
                Trace.WriteLine($"{DateTime.Now} {"GetLicenses"} sawtooth open id error: httpstatuscode = {e.HttpStatusCode}, full: {e}, json error = " + e.RawJson);

                // Only HTTP 401 stops here; other statuses fall through to the stored copy.
                if (e.HttpStatusCode == HttpStatusCode.Unauthorized)
                {
                    Events.GetEvent<LicensingErrorEvent>().Publish(e.Message);
                    return Enumerable.Empty<License>();
                }

                // Else continue
            }
            catch (Exception e)
            {
                // Any other failure also falls through to the stored copy.
                Trace.WriteLine($"{DateTime.Now} {"GetLicenses"} other error: {e}");
            }

            // Otherwise, something went wrong, so check the disk for some licenses
            if (licensesfromserver == null || (camefromcache && !licensesfromserver.Any()))
            {
                licensesfromdisk = GetLicensesFromDisk();

                // If there was a problem getting licenses, or getting no licenses, then return
                // empty.
                if (!licensesfromdisk.Any())
                {
                    Trace.WriteLine($"{DateTime.Now} No licenses on disk.");

                    // The error event is raised only when the license API is unreachable;
                    // otherwise an empty result is returned quietly.
                    if (!InternetServices.IsLicenseApiAvailable)
                    {
                        Trace.WriteLine($"{DateTime.Now} Unable to download licenses because of no connectivity to licenseapi.vendor.example.");
                        Events.GetEvent<LicensingErrorEvent>().Publish(CannotReachLicenseApiMessage);
                    }

                    Trace.WriteLine($"{DateTime.Now} returning no licenses.");
                    return Enumerable.Empty<License>();
                }
            }

            // A stored copy, once read, takes precedence over the server list.
            var licensesToReturn = licensesfromdisk ?? licensesfromserver;

            // Null or empty productids returns every valid license. Where is lazy, so Verify runs
            // again each time the result is enumerated.
            if (productids != null && productids.Count() > 0)
            {
                return licensesToReturn.Where(x => productids.Contains(x.ProductID) && x.Verify().IsValid);
            }
            else
            {
                return licensesToReturn.Where(x => x.Verify().IsValid);
            }
        }

        private void WriteLicensesToDisk(IEnumerable<License> licensesfromserver)
        {
            Trace.WriteLine($"{DateTime.Now} Writing licenses to disk.");
            // Materialized as an array so it matches Retrieve<License[]> in GetLicensesFromDisk.
            _persistData.Store(PersistLicenseInfoKey, licensesfromserver.ToArray());
            Trace.WriteLine($"{DateTime.Now} Wrote licenses to disk.");
        }

        private IEnumerable<License> GetLicensesFromDisk()
        {
            if (!_persistData.Exists(PersistLicenseInfoKey))
            {
                return Enumerable.Empty<License>();
            }

            var licenses = _persistData.Retrieve<License[]>(PersistLicenseInfoKey);

            return licenses;
        }

        private async Task<GetLicensesModel> GetLicensesFromServer()
        {
            var licenseApiClient = await GetLicenseApi();

            if (licenseApiClient != null)
            {
                // A stored device id could be read back empty; requests are refused in that case.
                if (string.IsNullOrEmpty(_deviceid))
                {
                    throw new InvalidOperationException("_deviceid cannot be null when requesting licenses.");
                }

                var assemblyName = Assembly.GetEntryAssembly().GetName();

                var sawtoothappversion = $"{assemblyName.Name} v{assemblyName.Version}";

                GetLicensesModel licenses = await licenseApiClient.GetLicensesAsync(sawtoothappversion, _deviceid);

                Trace.WriteLine($"{DateTime.Now} - {licenses.Licenses.Count()} licenses were downloaded from the server");
                Trace.WriteLine($"Licenses came from cache = {licenses.LicensesCameFromCache}.");

                return licenses;
            }

            return null;
        }

        private async Task<ILicenseApiClient> GetLicenseApi()
        {
            // Checks the stored access token; a refreshed claim set comes back as Replaced.
            AccessTokenValidationInfo result = await _desktopClient.ValidateAccessTokenAsync(_userPrincipal.Claims);

            ILicenseApiClient client = null;

            switch (result.Result)
            {
                case AccessTokenValidationResult.Valid:
                    client = new LicenseApiClient(_openIdSettings, _userPrincipal.GetAccessToken());
                    break;
                case AccessTokenValidationResult.Replaced:
                    // Refreshed claims are saved before the client is built, so the client gets
                    // the new access token.
                    SignInSuccessSaveUserInfo(result.RefreshedClaims);
                    client = new LicenseApiClient(_openIdSettings, _userPrincipal.GetAccessToken());
                    break;
                case AccessTokenValidationResult.UnauthorizedAccess:
                    // Caught in GetLicenses, which publishes this message and returns no licenses.
                    throw new UnauthorizedAccessException("Your sign in has expired.  Please sign in again.");
                case AccessTokenValidationResult.ClientApiError:
                    throw new Exception(result.ErrorMessage);
                default:
                    // Any result value not listed above fails loudly instead of returning a null
                    // client.
                    throw new InvalidOperationException($"'{result.Result}' is an unhandled AccessTokenValidationResult!");
            }

            return client;
        }

        public void Dispose()
        {
            // Disposes the persistence store.
            _persistData.Dispose();
        }
    }
}
