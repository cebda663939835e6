/*
 * API models of access tokens, initiators, permissions, users and external sign-in providers.
 */
using AI.Domain.AccessToken.Enums;
using AI.Domain.ExternalAuth.Enums;
using AI.Domain.Initiator;
using AI.Domain.Permission;
using AI.Enterprise.Models.ExternalAuth;
using AI.Enterprise.Models.User;

namespace AI.Enterprise.Models.AccessToken
{
    public class AccessTokenModel
    {
        public Guid Id { get; set; }
        /// <summary>
        /// An array of single scopes, where AccessToken holds one combined flags value; starts
        /// empty.
        /// </summary>
        public AccessTokenScopes[] Scopes { get; set; } = [];
        /// <summary>
        /// A user object in place of the bare UserCreatorId of AccessToken.
        /// </summary>
        public UserModel? Creator { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }

    /// <summary>
    /// Carries only the scopes; AccessToken's id, key, creator and creation time have no field
    /// here.
    /// </summary>
    public class AccessTokenCreateModel
    {
        public AccessTokenScopes[] Scopes { get; set; } = [];
    }
}

namespace AI.Enterprise.Models.Initiator
{
    public class InitiatorModel
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Api and AccessToken are one InitiatorType value, so either name matches an API-token
        /// initiator.
        /// </summary>
        public InitiatorType Type { get; set; }
        /// <summary>
        /// One id for whatever Type names, in place of the separate UserId and AccessTokenId of
        /// ProjectChangeHistoryRow.
        /// </summary>
        public Guid RelatedEntityId { get; set; }
        public string? Email { get; set; }
    }
}

namespace AI.Enterprise.Models.Permission
{
    public class RoleModel
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
        /// <summary>
        /// The flags of Role spread into one array element per permission; starts empty.
        /// </summary>
        public Permissions[] Permissions { get; set; } = [];
    }

    public class ProjectPermissionsModel
    {
        public Guid ProjectId { get; set; }
        /// <summary>
        /// Same array form of Permissions as RoleModel.
        /// </summary>
        public Permissions[] Permissions { get; set; } = [];
    }

    public class ProjectMemberModel
    {
        public Guid MemberId { get; set; }
        public Guid RoleId { get; set; }
    }

    public class ProjectMemberInfoModel
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
    }

    public class GlobalMemberModel
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
    }
}

namespace AI.Enterprise.Models.User
{
    public class UserModel
    {
        public Guid Id { get; set; }
        public string? Email { get; set; }
    }

    public class MemberModel
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
        /// <summary>
        /// The user's external provider in summary form, with no settings or mappings.
        /// </summary>
        public AuthProviderModel? Authentication { get; set; }
    }
}

namespace AI.Enterprise.Models.ExternalAuth
{
    public class AuthProviderModel
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
        public AuthProviderScheme Scheme { get; set; }
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// Holds one typed slot per scheme, where AuthProvider keeps a single untyped Settings object;
    /// Scheme says which slot applies.
    /// </summary>
    public class AuthProviderSettingsBaseModel
    {
        public string? Name { get; set; }
        public AuthProviderScheme Scheme { get; set; }
        public bool Enabled { get; set; }
        public LdapSettingsModel? LdapSettings { get; set; }
        public OpenIdSettingsModel? OpenIdSettings { get; set; }
        public Saml2SettingsModel? Saml2Settings { get; set; }
        public IReadOnlyCollection<UserMappingModel>? UserMappings { get; set; }
        public IReadOnlyCollection<RoleMappingModel>? RoleMappings { get; set; }
    }

    /// <summary>
    /// Adds the Id that the base class leaves out.
    /// </summary>
    public class AuthProviderSettingsModel : AuthProviderSettingsBaseModel
    {
        public Guid Id { get; set; }
    }

    public class LdapSettingsModel
    {
        public string? Host { get; set; }
    }

    public class OpenIdSettingsModel
    {
        public string? ClientId { get; set; }
        /// <summary>
        /// Enums here, while OpenIdConfigurationSettings stores the same options as protocol
        /// strings.
        /// </summary>
        public OpenIdResponseMode ResponseMode { get; set; }
        public OpenIdResponseType ResponseType { get; set; }
    }

    /// <summary>
    /// Has no certificate fields, unlike Saml2Settings and Saml2ConfigurationSettings.
    /// </summary>
    public class Saml2SettingsModel
    {
        public string? EntityId { get; set; }
        public Saml2SignatureAlgorithm? SignatureAlgorithm { get; set; }
        public Saml2NameIdPolicy NameIdPolicy { get; set; }
    }

    public class UserMappingModel
    {
        public Guid Id { get; set; }
        public Guid AuthProviderId { get; set; }
        public Guid UserId { get; set; }
    }

    public class RoleMappingModel
    {
        public Guid Id { get; set; }
        public Guid AuthProviderId { get; set; }
        public Guid RoleId { get; set; }
    }
}
