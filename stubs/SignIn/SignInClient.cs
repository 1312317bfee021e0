// Stand-in for the maker's sign-in client library (OpenID Connect desktop client, local store, licence API), which is
// not served and whose services are not rebuilt. Only the members Licensing calls. The sign-in refuses every sign-in
// (no window is shown: the code flow gives no response), access tokens are never valid, and the licence API always
// refuses (unauthorized). The local store is real: JSON files in a folder of the user's, protected per user.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using IdentityModel.Client;
using Newtonsoft.Json;
using SawtoothOpenId.Configuration;
using SawtoothOpenId.Desktop.DataPersistence;
using SawtoothOpenId.Desktop.Models;

namespace SawtoothOpenId
{
    public class SawtoothOpenIdException : Exception
    {
        public SawtoothOpenIdException(string message, HttpStatusCode status, string rawJson = null) : base(message)
        {
            HttpStatusCode = status;
            RawJson = rawJson;
        }

        public HttpStatusCode HttpStatusCode { get; }
        public string RawJson { get; }
    }

    public static class NonceGenerator
    {
        public static string Generate(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            var bytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return new string(bytes.Select(b => chars[b % chars.Length]).ToArray());
        }
    }
}

namespace SawtoothOpenId.Configuration
{
    public enum ConfigFileType { Desktop }

    public class OpenIdSettings
    {
        public OpenIdSettings(ConfigFileType type) { ConfigFileType = type; }
        public ConfigFileType ConfigFileType { get; }
    }
}

namespace SawtoothOpenId.Desktop
{
    public class SignInValidationInfo
    {
        public string Error { get; set; }
        public IEnumerable<Claim> Claims { get; set; } = Enumerable.Empty<Claim>();
    }

    public enum AccessTokenValidationResult { Valid, Replaced, UnauthorizedAccess, ClientApiError }

    public class AccessTokenValidationInfo
    {
        public AccessTokenValidationResult Result { get; set; }
        public IEnumerable<Claim> RefreshedClaims { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class OidcDesktopClient
    {
        public OidcDesktopClient(OpenIdSettings settings) { }

        /// <summary>No sign-in window is shown here: the flow ends as if the user closed it.</summary>
        public AuthorizeResponse CreateCodeFlow(string state, string nonce, object parentwindow) => null;

        public Task<SignInValidationInfo> ValidateSignInAsync(string state, string nonce, AuthorizeResponse response) =>
            Task.FromResult(new SignInValidationInfo { Error = "Sign-in was refused." });

        public Task<AccessTokenValidationInfo> ValidateAccessTokenAsync(IEnumerable<Claim> claims) =>
            Task.FromResult(new AccessTokenValidationInfo { Result = AccessTokenValidationResult.UnauthorizedAccess });
    }
}

namespace SawtoothOpenId.Desktop.ClientApi
{
    public class GetLicensesModel
    {
        public IEnumerable<License> Licenses { get; set; } = Enumerable.Empty<License>();
        public bool LicensesCameFromCache { get; set; }
    }

    public interface ILicenseApiClient
    {
        Task<GetLicensesModel> GetLicensesAsync(string appversion, string deviceid);
    }

    public class LicenseApiClient : ILicenseApiClient
    {
        public LicenseApiClient(OpenIdSettings settings, string accessToken) { }

        public Task<GetLicensesModel> GetLicensesAsync(string appversion, string deviceid) =>
            throw new SawtoothOpenIdException("The licence service refused the request.", HttpStatusCode.Unauthorized);
    }
}

namespace SawtoothOpenId.Desktop.Models
{
    public class LicenseVerification
    {
        public bool IsValid { get; set; }
    }

    public class License
    {
        public string ProductID { get; set; }
        public DateTime Expiration { get; set; }
        public string Signature { get; set; }

        /// <summary>No signing key is known here, so no licence verifies.</summary>
        public LicenseVerification Verify() => new LicenseVerification { IsValid = false };
    }
}

namespace SawtoothOpenId.Desktop.DataPersistence
{
    public interface IDataProtector
    {
        byte[] Protect(byte[] data);
        byte[] Unprotect(byte[] data);
    }

    public class DpApiDataProtector : IDataProtector
    {
        public byte[] Protect(byte[] data) => ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser);
        public byte[] Unprotect(byte[] data) => ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser);
    }

    public interface IPersistData : IDisposable
    {
        string BasePath { get; }
        bool Exists(string key);
        T Retrieve<T>(string key);
        void Store<T>(string key, T value);
        void Delete(string key);
    }

    public class PersistEncryptedJson : IPersistData
    {
        private readonly IDataProtector _protector;

        public PersistEncryptedJson(IDataProtector protector, string folder)
        {
            _protector = protector;
            BasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), folder);
            Directory.CreateDirectory(BasePath);
        }

        public string BasePath { get; }

        public bool Exists(string key) => File.Exists(Path.Combine(BasePath, key));

        public T Retrieve<T>(string key)
        {
            var json = Encoding.UTF8.GetString(_protector.Unprotect(File.ReadAllBytes(Path.Combine(BasePath, key))));
            return JsonConvert.DeserializeObject<T>(json);
        }

        public void Store<T>(string key, T value)
        {
            var json = JsonConvert.SerializeObject(value);
            File.WriteAllBytes(Path.Combine(BasePath, key), _protector.Protect(Encoding.UTF8.GetBytes(json)));
        }

        public void Delete(string key) => File.Delete(Path.Combine(BasePath, key));

        public void Dispose() { }
    }
}

namespace SawtoothOpenId.Extensions
{
    public static class ClaimsExtensions
    {
        public static IEnumerable<Claim> ToClaims(this IEnumerable<Tuple<string, string>> tuples) =>
            tuples.Select(t => new Claim(t.Item1, t.Item2));

        public static IEnumerable<Tuple<string, string>> ToTuples(this IEnumerable<Claim> claims) =>
            claims.Select(c => Tuple.Create(c.Type, c.Value)).ToList();

        public static string GetContactId(this ClaimsPrincipal principal) => principal.FindFirst("contact_id")?.Value;

        public static string GetAccessToken(this ClaimsPrincipal principal) => principal.FindFirst("access_token")?.Value;

        public static DateTime? GetRefreshTokenExpiresAt(this ClaimsPrincipal principal)
        {
            var value = principal.FindFirst("refresh_token_expires_at")?.Value;
            return DateTime.TryParse(value, System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out var at) ? at : (DateTime?)null;
        }
    }
}
