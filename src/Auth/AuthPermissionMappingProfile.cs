/*
 * Registers explicit one-way maps in both directions for roles and project permissions, because
 * Permissions changes shape depending on direction.
 */
using AI.Domain.Permission;
using AI.Enterprise.Models.Permission;
using AutoMapper;
using Utilities.Common.Extensions;

namespace AI.Enterprise.Mappings.Auth;

public class AuthPermissionMappingProfile : Profile
{
    public AuthPermissionMappingProfile()
    {
        // Here the model's Permissions is turned into the domain's single flag value by ToFlag.
        CreateMap<RoleModel, Role>()
            .ForMember(x => x.Permissions, opt => opt.MapFrom(x => x.Permissions.ToFlag()));
        
        // ToArray turns the flag value back into the model's form.
        CreateMap<Role, RoleModel>()
            .ForMember(x => x.Permissions, opt => opt.MapFrom(x => x.Permissions.ToArray()));
        
        CreateMap<ProjectPermissionsModel, ProjectPermissions>()
            .ForMember(x => x.Permissions, opt => opt.MapFrom(x => x.Permissions.ToFlag()));
        
        CreateMap<ProjectPermissions, ProjectPermissionsModel>()
            .ForMember(x => x.Permissions, opt => opt.MapFrom(x => x.Permissions.ToArray()));
    }
}
