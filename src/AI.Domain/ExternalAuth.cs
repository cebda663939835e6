/*
 * External sign-in providers (LDAP, SAML2, OpenID), their scheme settings and the user and role
 * mappings attached to them.
 */
using AI.Domain.ExternalAuth.Enums;

namespace AI.Domain.ExternalAuth
{
    /// <summary>
    /// Same identity and scheme fields as AuthProvider, plus the SettingsId link and creation and
    /// change dates, but without the settings object or mappings.
    /// </summary>
    public class AuthProviderBase
    {
        public Guid Id { get; set; }
        public Guid SettingsId { get; set; }
        public string? Name { get; set; }
        public AuthProviderScheme Scheme { get; set; }
        public bool Enabled { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
    }

    public class AuthProvider
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
        public AuthProviderScheme Scheme { get; set; }
        public bool Enabled { get; set; }
        /// <summary>LdapSettings, OpenIdSettings or Saml2Settings, as Scheme says.</summary>
        public object? Settings { get; set; }
        /// <summary>
        /// Each UserMapping and RoleMapping names its provider through AuthProviderId and ties one
        /// user or role to it.
        /// </summary>
        public IReadOnlyCollection<UserMapping>? UserMappings { get; set; }
        public IReadOnlyCollection<RoleMapping>? RoleMappings { get; set; }
    }

    public class UserMapping
    {
        public Guid Id { get; set; }
        public Guid AuthProviderId { get; set; }
        public Guid UserId { get; set; }
    }

    public class RoleMapping
    {
        public Guid Id { get; set; }
        public Guid AuthProviderId { get; set; }
        public Guid RoleId { get; set; }
    }

    public class LdapSettings
    {
        public string? Host { get; set; }
    }

    public class OpenIdSettings
    {
        public string? ClientId { get; set; }
        /// <summary>
        /// These two enums are kept as values here; the configuration form stores them as protocol
        /// strings translated by OpenIdResponseConstantsContainer.
        /// </summary>
        public OpenIdResponseMode ResponseMode { get; set; }
        public OpenIdResponseType ResponseType { get; set; }
    }

    public class Saml2Settings
    {
        public string? EntityId { get; set; }
        /// <summary>
        /// Certificates are raw bytes here, while Saml2ConfigurationSettings keeps them as Base64
        /// text.
        /// </summary>
        public byte[]? SigningCertificateFile { get; set; }
        public byte[]? SignatureValidationCertificateFile { get; set; }
        /// <summary>
        /// Nullable, so a provider may have no signature algorithm set, while NameIdPolicy always
        /// holds a value and defaults to Unspecified (0).
        /// </summary>
        public Saml2SignatureAlgorithm? SignatureAlgorithm { get; set; }
        public Saml2NameIdPolicy NameIdPolicy { get; set; }
    }
}

namespace AI.Domain.ExternalAuth.Enums
{
    /// <summary>
    /// Members take the implicit values 0, 1 and 2 in order; inserting or reordering a member
    /// renumbers those after it.
    /// </summary>
    public enum AuthProviderScheme
    {
        Ldap,
        Saml2,
        OpenId
    }

    public enum Saml2SignatureAlgorithm
    {
        RsaSha1,
        RsaSha256,
        RsaSha512,
        DsaSha1
    }

    public enum Saml2NameIdPolicy
    {
        Unspecified,
        Persistent,
        Transient,
        EmailAddress
    }

    /// <summary>
    /// Each member needs an entry in the tables of OpenIdResponseConstantsContainer; a member added
    /// here without one makes MapResponseMode throw ArgumentOutOfRangeException.
    /// </summary>
    public enum OpenIdResponseMode
    {
        Query,
        Fragment,
        FormPost
    }

    /// <summary>
    /// The same rule holds here for MapResponseType: an added member needs its own string in that
    /// table.
    /// </summary>
    public enum OpenIdResponseType
    {
        Code,
        IdToken,
        CodeIdToken
    }
}
