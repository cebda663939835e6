/*
 * Checks AutoMapper maps for access tokens, initiators, members, permissions and external auth
 * providers through the shared All mapper. Most tests map an object to its model and back, then
 * compare selected fields. Others map onto an existing target to show which members it keeps. The
 * SAML and OpenID tests also check that unknown strings or malformed base64 throw.
 */
using AI.Domain.AccessToken;
using AI.Domain.AccessToken.Enums;
using AI.Domain.ExternalAuth;
using AI.Domain.Initiator;
using AI.Domain.Permission;
using AI.Domain.User;
using AI.Domain.ExternalAuth.Enums;
using AI.Enterprise.Contracts.ServicesSettings.ExternalAuth;
using AI.Enterprise.Models.AccessToken;
using AI.Enterprise.Models.ExternalAuth;
using AI.Enterprise.Models.Initiator;
using AI.Enterprise.Models.Permission;
using AI.Enterprise.Models.User;
using Xunit;
using static Security.Tests.Mappers;

namespace Security.Tests;

public class AccessTokenMappingProfileTests
{
    [Fact]
    public void Scopes_become_one_flag_value_and_back()
    {
        var model = new AccessTokenModel { Id = Guid.NewGuid(), Scopes = [AccessTokenScopes.Projects, AccessTokenScopes.ScanStart] };

        var token = All.Map<AccessToken>(model);
        var back = All.Map<AccessTokenModel>(token);

        Assert.Equal(model.Id, token.Id);
        // Two scopes from the model's array come out as one combined flags value. The order of the
        // | operands does not matter.
        Assert.Equal(AccessTokenScopes.ScanStart | AccessTokenScopes.Projects, token.Scopes);
        // The model lists Projects first, but the mapped-back array is expected to start with
        // ScanStart, the order of the flag split rather than the input.
        Assert.Equal([AccessTokenScopes.ScanStart, AccessTokenScopes.Projects], back.Scopes);
    }

    [Fact]
    public void Models_leave_the_key_creator_and_for_create_the_id_and_date_as_they_were()
    {
        var created = new DateTime(2026, 1, 2);
        var token = new AccessToken { Id = Guid.NewGuid(), Key = "k", UserCreatorId = Guid.NewGuid(), CreatedDateTime = created };
        var (id, creator) = (token.Id, token.UserCreatorId);

        // The model repeats the token's own Id and date, so this call cannot show whether those
        // are kept. Only the key and creator are checked after it.
        All.Map(new AccessTokenModel { Id = id, CreatedDateTime = created, Scopes = [AccessTokenScopes.ScanResults] }, token);
        Assert.Equal(("k", creator), (token.Key, token.UserCreatorId));

        // The create model has no Id or date, and the assertion expects the token to keep the
        // earlier ones while Scopes is replaced.
        All.Map(new AccessTokenCreateModel { Scopes = [AccessTokenScopes.Projects] }, token);
        Assert.Equal(("k", creator, id, created, AccessTokenScopes.Projects), (token.Key, token.UserCreatorId, token.Id, token.CreatedDateTime, token.Scopes));
    }
}

public class AuthMemberMappingProfileTests
{
    [Fact]
    public void Users_and_tokens_become_initiators_of_their_type()
    {
        var user = new UserModel { Id = Guid.NewGuid(), Email = "a@b.c" };
        var token = new AccessTokenModel { Id = Guid.NewGuid(), Scopes = [AccessTokenScopes.ScanStart] };

        var fromUser = All.Map<InitiatorModel>(user);
        var fromToken = All.Map<InitiatorModel>(token);

        // A user initiator uses the user's Id for both Id and RelatedEntityId and takes the email.
        // A token initiator does the same with the token Id and has a null email.
        Assert.Equal((InitiatorType.User, user.Id, user.Id, "a@b.c"), (fromUser.Type, fromUser.Id, fromUser.RelatedEntityId, fromUser.Email));
        Assert.Equal((InitiatorType.AccessToken, token.Id, token.Id, (string?)null), (fromToken.Type, fromToken.Id, fromToken.RelatedEntityId, fromToken.Email));
    }

    [Fact]
    public void Members_map_both_ways_and_leave_authentication_alone()
    {
        var member = new ProjectMember { MemberId = Guid.NewGuid(), RoleId = Guid.NewGuid() };
        var info = new ProjectMemberInfo { Id = Guid.NewGuid(), Name = "dev" };
        var global = new GlobalMemberInfo { Id = Guid.NewGuid(), Name = "admins" };
        var authentication = new AuthProviderModel { Name = "ldap" };
        var memberModel = new MemberModel { Authentication = authentication };

        // Maps onto the existing memberModel. The assertion below expects Authentication still to
        // equal the object set before the map.
        All.Map(new UserInfo { Id = Guid.NewGuid(), Name = "ann" }, memberModel);
        // Each line maps to a model and back, and only the fields asserted below are compared.
        var backMember = All.Map<ProjectMember>(All.Map<ProjectMemberModel>(member));
        var backInfo = All.Map<ProjectMemberInfo>(All.Map<ProjectMemberInfoModel>(info));
        var backGlobal = All.Map<GlobalMemberInfo>(All.Map<GlobalMemberModel>(global));

        Assert.Equal(("ann", authentication), (memberModel.Name, memberModel.Authentication));
        Assert.Equal("ann", All.Map<UserInfo>(memberModel).Name);
        Assert.Equal((member.MemberId, member.RoleId), (backMember.MemberId, backMember.RoleId));
        Assert.Equal((info.Id, info.Name), (backInfo.Id, backInfo.Name));
        Assert.Equal((global.Id, global.Name), (backGlobal.Id, backGlobal.Name));
    }
}

public class AuthPermissionMappingProfileTests
{
    [Fact]
    public void Permissions_become_one_flag_value_and_back_for_roles_and_projects()
    {
        Permissions[] permissions = [Permissions.ScanStart, Permissions.ProjectsRead];

        var role = All.Map<Role>(new RoleModel { Name = "dev", Permissions = permissions });
        var project = All.Map<ProjectPermissions>(new ProjectPermissionsModel { Permissions = permissions });

        // Role and project permission arrays fold into the same combined value.
        Assert.Equal(Permissions.ProjectsRead | Permissions.ScanStart, role.Permissions);
        Assert.Equal(role.Permissions, project.Permissions);
        // The expected order puts ProjectsRead first, the reverse of the input array.
        Assert.Equal([Permissions.ProjectsRead, Permissions.ScanStart], All.Map<RoleModel>(role).Permissions);
        Assert.Equal([Permissions.ProjectsRead, Permissions.ScanStart], All.Map<ProjectPermissionsModel>(project).Permissions);
    }
}

public class AuthProviderMappingProfileTests
{
    [Fact]
    public void Provider_id_goes_to_settings_id_and_the_target_keeps_its_own()
    {
        var provider = new AuthProvider { Id = Guid.NewGuid(), Name = "corp", Enabled = true };
        var stored = new AuthProviderBase { Id = Guid.NewGuid() };
        var id = stored.Id;

        // Maps onto an existing record. The assertion expects its own Id to stay and the
        // provider's Id to land in SettingsId.
        All.Map(provider, stored);

        Assert.Equal((id, provider.Id, "corp", true), (stored.Id, stored.SettingsId, stored.Name, stored.Enabled));
    }

    [Fact]
    public void Mapping_models_keep_the_id_and_provider_of_an_existing_mapping()
    {
        var (id, providerId) = (Guid.NewGuid(), Guid.NewGuid());
        var user = new UserMapping { Id = id, AuthProviderId = providerId };
        var role = new RoleMapping { Id = id, AuthProviderId = providerId };
        var model = new UserMappingModel { Id = Guid.NewGuid(), AuthProviderId = Guid.NewGuid(), UserId = Guid.NewGuid() };

        All.Map(model, user);
        // Reuses model.UserId as RoleId so one expected tuple covers both the user and the role
        // mapping.
        All.Map(new RoleMappingModel { Id = Guid.NewGuid(), AuthProviderId = Guid.NewGuid(), RoleId = model.UserId }, role);

        // After mapping, only UserId or RoleId comes from the model, while Id and AuthProviderId
        // keep the values the mappings had.
        Assert.Equal((id, providerId, model.UserId), (user.Id, user.AuthProviderId, user.UserId));
        Assert.Equal((id, providerId, model.UserId), (role.Id, role.AuthProviderId, role.RoleId));
    }
}

public class AuthProviderSettingsMappingProfileTests
{
    /// <summary>
    /// The order matters: the loop below casts index i to Saml2SignatureAlgorithm, so entry i must
    /// be the string for enum value i.
    /// </summary>
    private static readonly string[] Algorithms =
    [
        "http://www.w3.org/2000/09/xmldsig#rsa-sha1", "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256",
        "http://www.w3.org/2001/04/xmldsig-more#rsa-sha512", "http://www.w3.org/2000/09/xmldsig#dsa-sha1",
    ];

    /// <summary>
    /// Each suffix is prefixed with "urn:oasis:names:tc:SAML:" in the loop, and entry i is expected
    /// to map to Saml2NameIdPolicy value i.
    /// </summary>
    private static readonly string[] NameIdFormats =
        ["1.1:nameid-format:unspecified", "2.0:nameid-format:persistent", "2.0:nameid-format:transient", "1.1:nameid-format:emailAddress"];

    /// <summary>
    /// Builds an enabled stored configuration with a new Id, named after its scheme.
    /// </summary>
    private static AuthProviderConfigurationSettings Stored(AuthProviderScheme scheme, object settings) =>
        new() { Id = Guid.NewGuid(), Name = scheme.ToString(), Scheme = scheme, Enabled = true, Settings = settings };

    [Fact]
    public void Each_scheme_goes_from_configuration_to_model_and_back_with_only_its_settings()
    {
        var certificate = Convert.ToBase64String([1, 2, 3]);
        AuthProviderConfigurationSettings[] stored =
        [
            Stored(AuthProviderScheme.Ldap, new LdapConfigurationSettings { Host = "ldap.corp" }),
            Stored(AuthProviderScheme.Saml2, new Saml2ConfigurationSettings
            {
                EntityId = "corp", SigningCertificateFile = certificate, SignatureAlgorithm = Algorithms[1],
                NameIdPolicy = "urn:oasis:names:tc:SAML:1.1:nameid-format:emailAddress",
            }),
            Stored(AuthProviderScheme.OpenId, new OpenIdConfigurationSettings { ClientId = "app", ResponseMode = "form_post", ResponseType = "code id_token" }),
        ];

        // Goes stored → provider → model, then model → provider → stored, so each scheme crosses
        // every map twice.
        var providers = All.Map<AuthProvider[]>(stored);
        var models = All.Map<AuthProviderSettingsModel[]>(providers);
        var back = All.Map<AuthProviderConfigurationSettings[]>(All.Map<AuthProvider[]>(models));

        // Only the scheme's own settings object is filled in the model, and the other two stay
        // null.
        Assert.Equal(("ldap.corp", null, null), (models[0].LdapSettings?.Host, models[0].Saml2Settings, models[0].OpenIdSettings));
        Assert.Equal((Saml2SignatureAlgorithm.RsaSha256, Saml2NameIdPolicy.EmailAddress), (models[1].Saml2Settings!.SignatureAlgorithm, models[1].Saml2Settings!.NameIdPolicy));
        Assert.Equal<byte>([1, 2, 3], ((Saml2Settings)providers[1].Settings!).SigningCertificateFile!);
        Assert.Null(models[1].LdapSettings);
        Assert.Equal((OpenIdResponseMode.FormPost, OpenIdResponseType.CodeIdToken), (models[2].OpenIdSettings!.ResponseMode, models[2].OpenIdSettings!.ResponseType));
        // Name, Scheme and Enabled survive the full round trip. Id is not compared.
        Assert.Equal(stored.Select(x => (x.Name, x.Scheme, x.Enabled)), back.Select(x => (x.Name, x.Scheme, x.Enabled)));
        Assert.Equal("ldap.corp", ((LdapConfigurationSettings)back[0].Settings!).Host);
        Assert.Equal((Algorithms[1], "urn:oasis:names:tc:SAML:1.1:nameid-format:emailAddress"),
            (((Saml2ConfigurationSettings)back[1].Settings!).SignatureAlgorithm, ((Saml2ConfigurationSettings)back[1].Settings!).NameIdPolicy));
        Assert.Equal(("form_post", "code id_token"), (((OpenIdConfigurationSettings)back[2].Settings!).ResponseMode, ((OpenIdConfigurationSettings)back[2].Settings!).ResponseType));
    }

    [Fact]
    public void User_and_role_mappings_are_carried_to_the_model()
    {
        var provider = new AuthProvider
        {
            Scheme = AuthProviderScheme.Ldap, Settings = new LdapSettings(),
            UserMappings = [new UserMapping { UserId = Guid.NewGuid() }, new UserMapping { UserId = Guid.NewGuid() }],
            RoleMappings = [new RoleMapping { RoleId = Guid.NewGuid() }],
        };

        var model = All.Map<AuthProviderSettingsModel>(provider);

        Assert.Equal(provider.UserMappings.Select(x => x.UserId), model.UserMappings!.Select(x => x.UserId));
        Assert.Equal(provider.RoleMappings.Single().RoleId, model.RoleMappings!.Single().RoleId);
    }

    [Fact]
    public void Saml2_certificates_go_through_base64_and_null_stays_null()
    {
        var stored = new Saml2ConfigurationSettings { SigningCertificateFile = "AQID", NameIdPolicy = "urn:oasis:names:tc:SAML:1.1:nameid-format:unspecified" };

        var settings = All.Map<Saml2Settings>(stored);
        var back = All.Map<Saml2ConfigurationSettings>(settings);

        // The test expects "AQID" to give bytes 1, 2, 3 and the same string to come back.
        Assert.Equal<byte>([1, 2, 3], settings.SigningCertificateFile!);
        // A null certificate or algorithm stays null in both directions.
        Assert.Equal(("AQID", null, null), (back.SigningCertificateFile, back.SignatureValidationCertificateFile, back.SignatureAlgorithm));
        Assert.Null(settings.SignatureValidationCertificateFile);
        stored.SignatureValidationCertificateFile = "not base64!";
        // Once the second certificate is not valid base64, the map is expected to throw
        // FormatException.
        Throws<FormatException>(() => All.Map<Saml2Settings>(stored));
    }

    [Fact]
    public void Signature_algorithms_and_name_id_formats_map_both_ways_and_unknown_ones_throw()
    {
        // Runs over all four entries of both lists, index by index.
        for (var i = 0; i < 4; i++)
        {
            var stored = new Saml2ConfigurationSettings
            {
                SignatureAlgorithm = Algorithms[i], NameIdPolicy = "urn:oasis:names:tc:SAML:" + NameIdFormats[i],
            };

            var model = All.Map<Saml2SettingsModel>(stored);
            var back = All.Map<Saml2ConfigurationSettings>(All.Map<Saml2Settings>(model));

            Assert.Equal(((Saml2SignatureAlgorithm)i, (Saml2NameIdPolicy)i), (model.SignatureAlgorithm, model.NameIdPolicy));
            Assert.Equal((stored.SignatureAlgorithm, stored.NameIdPolicy), (back.SignatureAlgorithm, back.NameIdPolicy));
        }

        // An unknown algorithm throws even when the name-id policy is valid.
        Throws<ArgumentOutOfRangeException>(() => All.Map<Saml2Settings>(new Saml2ConfigurationSettings { SignatureAlgorithm = "rsa-md5", NameIdPolicy = "urn:oasis:names:tc:SAML:2.0:nameid-format:transient" }));
        // Differs from the known format only in letter case and is expected to throw, so matching
        // is case-sensitive.
        Throws<ArgumentOutOfRangeException>(() => All.Map<Saml2SettingsModel>(new Saml2ConfigurationSettings { NameIdPolicy = "urn:oasis:names:tc:SAML:1.1:nameid-format:emailaddress" }));
        // Response mode and type values outside the known set are expected to throw
        // ArgumentOutOfRangeException.
        Throws<ArgumentOutOfRangeException>(() => All.Map<OpenIdSettings>(new OpenIdConfigurationSettings { ResponseMode = "query", ResponseType = "token" }));
    }
}
