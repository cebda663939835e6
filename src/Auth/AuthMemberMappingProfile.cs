/*
 * Registers AutoMapper maps so that users and API access tokens both become the same initiator
 * model, told apart by a fixed Type value. It also maps project members, global members and user
 * info to their models and back. All other members are matched by name.
 */
using AI.Domain.Initiator;
using AI.Domain.Permission;
using AI.Domain.User;
using AI.Enterprise.Models.AccessToken;
using AI.Enterprise.Models.Permission;
using AI.Enterprise.Models.User;
using AutoMapper;

namespace AI.Enterprise.Mappings.Auth;

public class AuthMemberMappingProfile : Profile
{
    public AuthMemberMappingProfile()
    {
        // Type is always User, and RelatedEntityId carries the user's Id.
        CreateMap<UserModel, AI.Enterprise.Models.Initiator.InitiatorModel>()
                                            .ForMember(p => p.Type, opt => opt.MapFrom(x => InitiatorType.User))
                                            .ForMember(p => p.RelatedEntityId, opt => opt.MapFrom(x => x.Id));
        
        // Type is always Api, and RelatedEntityId carries the token's Id; Email is left unmapped.
        CreateMap<AccessTokenModel, AI.Enterprise.Models.Initiator.InitiatorModel>()
                                            .ForMember(p => p.Type, opt => opt.MapFrom( x=> InitiatorType.Api))
                                            .ForMember(p => p.RelatedEntityId, opt => opt.MapFrom(x => x.Id))
                                            .ForMember(p => p.Email, opt => opt.Ignore());
        
        CreateMap<ProjectMemberInfo, ProjectMemberInfoModel>().ReverseMap();
        CreateMap<ProjectMember, ProjectMemberModel>().ReverseMap();
        CreateMap<GlobalMemberInfo, GlobalMemberModel>().ReverseMap();
        // Authentication is skipped when filling MemberModel from UserInfo.
        CreateMap<UserInfo, MemberModel>()
                    .ForMember(x => x.Authentication, opt => opt.Ignore()).ReverseMap();
    }
}
