/*
 * Registers AutoMapper conversions between the client-facing auth provider, user and mapping
 * models and their stored domain records. Inbound maps skip timestamps, keys and provider links,
 * so mapping onto an existing record leaves those members unchanged.
 */
using AI.Domain.ExternalAuth;
using AI.Domain.User;
using AI.Enterprise.Models.ExternalAuth;
using AI.Enterprise.Models.User;
using AutoMapper;

namespace AI.Enterprise.Mappings.Auth
{
	public class AuthProviderMappingProfile : Profile
	{
		public AuthProviderMappingProfile()
		{
			CreateMap<AuthProviderModel, AuthProviderBase>()
				.ForMember(p => p.CreatedDate, opt => opt.Ignore())
				.ForMember(p => p.ModifiedDate, opt => opt.Ignore());

			CreateMap<AuthProviderBase, AuthProviderModel>();

			// The source Id is written to SettingsId while the target's own Id is ignored, so the
			// two keys stay separate.
			CreateMap<AuthProvider, AuthProviderBase>()
				.ForMember(p => p.SettingsId, opt => opt.MapFrom(p => p.Id))
				.ForMember(p => p.CreatedDate, opt => opt.Ignore())
				.ForMember(p => p.Id, opt => opt.Ignore())
				.ForMember(p => p.ModifiedDate, opt => opt.Ignore());

			CreateMap<AuthProviderSettingsBaseModel, AuthProviderBase>()
				.ForMember(p => p.CreatedDate, opt => opt.Ignore())
				.ForMember(p => p.Id, opt => opt.Ignore())
				.ForMember(p => p.SettingsId, opt => opt.Ignore())
				.ForMember(p => p.ModifiedDate, opt => opt.Ignore());

			// ReverseMap also registers the User-to-UserModel direction.
			CreateMap<UserModel, User>()
				.ForMember(p => p.CreatedDate, opt => opt.Ignore())
				.ForMember(p => p.ModifiedDate, opt => opt.Ignore()).ReverseMap();

			// When mapping onto an existing mapping, its Id and AuthProviderId are kept rather
			// than taken from the model.
			CreateMap<UserMappingModel, UserMapping>()
				.ForMember(p => p.Id, opt => opt.Ignore())
				.ForMember(p => p.AuthProviderId, opt => opt.Ignore());
			CreateMap<UserMapping, UserMappingModel>();

			CreateMap<RoleMappingModel, RoleMapping>()
			.ForMember(p => p.Id, opt => opt.Ignore())
			.ForMember(p => p.AuthProviderId, opt => opt.Ignore());
			CreateMap<RoleMapping, RoleMappingModel>();
		}
	}
}
