/*
 * Stored configuration of the external sign-in providers, with option values kept as their
 * protocol strings, and the OpenID response constants that translate them.
 */
using AI.Domain.ExternalAuth.Enums;

namespace AI.Enterprise.Contracts.ServicesSettings.ExternalAuth
{
    public class AuthProviderConfigurationSettings
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
        public AuthProviderScheme Scheme { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// An untyped object, so its concrete type must be read from Scheme before use.
        /// </summary>
        public object? Settings { get; set; }
    }

    public class LdapConfigurationSettings
    {
        public string? Host { get; set; }
    }

    public class OpenIdConfigurationSettings
    {
        public string? ClientId { get; set; }
        /// <summary>
        /// Holds strings such as "form_post"; the null! start only silences the nullable warning
        /// until a value is set.
        /// </summary>
        public string ResponseMode { get; set; } = null!;
        public string ResponseType { get; set; } = null!;
    }

    /// <summary>Certificates are Base64 text; algorithm and name-ID policy are their URIs.</summary>
    public class Saml2ConfigurationSettings
    {
        public string? EntityId { get; set; }
        public string? SigningCertificateFile { get; set; }
        public string? SignatureValidationCertificateFile { get; set; }
        public string? SignatureAlgorithm { get; set; }
        /// <summary>
        /// Not nullable, unlike SignatureAlgorithm, so a stored policy is expected to always hold a
        /// value.
        /// </summary>
        public string NameIdPolicy { get; set; } = null!;
    }
}

namespace AI.Enterprise.Contracts.ServicesSettings.ExternalAuth.Constants
{
    /// <summary>
    /// OpenID Connect response_mode and response_type values, one overload per direction. A value
    /// missing from a table throws ArgumentOutOfRangeException.
    /// </summary>
    public static class OpenIdResponseConstantsContainer
    {
        /// <summary>
        /// The forward table is the single source: each member appears once with its protocol
        /// string.
        /// </summary>
        private static readonly Dictionary<OpenIdResponseMode, string> _responseModeToString = new()
        {
            { OpenIdResponseMode.Query, "query" },
            { OpenIdResponseMode.Fragment, "fragment" },
            { OpenIdResponseMode.FormPost, "form_post" }
        };

        /// <summary>
        /// Static initializers run in textual order, so this reverse table must stay below the
        /// forward one it is built from. ToDictionary throws on duplicate keys, so two members
        /// given the same string would fail type initialization.
        /// </summary>
        private static readonly Dictionary<string, OpenIdResponseMode> _responseModeToEnum =
            _responseModeToString.ToDictionary(x => x.Value, x => x.Key);

        private static readonly Dictionary<OpenIdResponseType, string> _responseTypeToString = new()
        {
            { OpenIdResponseType.Code, "code" },
            { OpenIdResponseType.IdToken, "id_token" },
            { OpenIdResponseType.CodeIdToken, "code id_token" }
        };

        /// <summary>
        /// Built the same way, and must likewise follow _responseTypeToString.
        /// </summary>
        private static readonly Dictionary<string, OpenIdResponseType> _responseTypeToEnum =
            _responseTypeToString.ToDictionary(x => x.Value, x => x.Key);

        /// <summary>
        /// The enum-to-string overload; any value outside the three members, for example a cast
        /// int, throws.
        /// </summary>
        public static string MapResponseMode(OpenIdResponseMode mode) =>
            _responseModeToString.TryGetValue(mode, out var toReturn)
                ? toReturn
                : throw new ArgumentOutOfRangeException(nameof(mode), mode, "Couldn't map OpenId response mode");

        /// <summary>
        /// Lookup uses the dictionary's default ordinal comparer, so "Query" does not match "query"
        /// and throws. A null string makes TryGetValue itself throw ArgumentNullException.
        /// </summary>
        public static OpenIdResponseMode MapResponseMode(string mode) =>
            _responseModeToEnum.TryGetValue(mode, out var toReturn)
                ? toReturn
                : throw new ArgumentOutOfRangeException(nameof(mode), mode, "Couldn't map OpenId response mode");

        public static string MapResponseType(OpenIdResponseType type) =>
            _responseTypeToString.TryGetValue(type, out var toReturn)
                ? toReturn
                : throw new ArgumentOutOfRangeException(nameof(type), type, "Couldn't map OpenId response type");

        /// <summary>
        /// The combined type must match exactly: "code id_token" gives CodeIdToken, while "id_token
        /// code" throws.
        /// </summary>
        public static OpenIdResponseType MapResponseType(string type) =>
            _responseTypeToEnum.TryGetValue(type, out var toReturn)
                ? toReturn
                : throw new ArgumentOutOfRangeException(nameof(type), type, "Couldn't map OpenId response type");
    }
}
