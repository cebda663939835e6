using AI.Domain.AccessToken;
using AI.Domain.AccessToken.Enums;
using AI.Domain.ExternalAuth;
using AI.Domain.Initiator;
using AI.Domain.Permission;
using AI.Domain.User;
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
        Assert.Equal(AccessTokenScopes.ScanStart | AccessTokenScopes.Projects, token.Scopes);
        Assert.Equal([AccessTokenScopes.ScanStart, AccessTokenScopes.Projects], back.Scopes);
    }

    [Fact]
    public void Models_leave_the_key_creator_and_for_create_the_id_and_date_as_they_were()
    {
        var created = new DateTime(2026, 1, 2);
        var token = new AccessToken { Id = Guid.NewGuid(), Key = "k", UserCreatorId = Guid.NewGuid(), CreatedDateTime = created };
        var (id, creator) = (token.Id, token.UserCreatorId);

        All.Map(new AccessTokenModel { Id = id, CreatedDateTime = created, Scopes = [AccessTokenScopes.ScanResults] }, token);
        Assert.Equal(("k", creator), (token.Key, token.UserCreatorId));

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

        All.Map(new UserInfo { Id = Guid.NewGuid(), Name = "ann" }, memberModel);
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

        Assert.Equal(Permissions.ProjectsRead | Permissions.ScanStart, role.Permissions);
        Assert.Equal(role.Permissions, project.Permissions);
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
        All.Map(new RoleMappingModel { Id = Guid.NewGuid(), AuthProviderId = Guid.NewGuid(), RoleId = model.UserId }, role);

        Assert.Equal((id, providerId, model.UserId), (user.Id, user.AuthProviderId, user.UserId));
        Assert.Equal((id, providerId, model.UserId), (role.Id, role.AuthProviderId, role.RoleId));
    }
}
