/*
 * AutoMapper profile that registers two-way maps between three layers of external sign-in
 * settings: stored configuration settings, domain settings and API models. The per-scheme maps
 * handle field-level conversions. Certificate text goes through Base64, and option values pass
 * through the constants containers' mapping methods. The provider-level maps build their target by
 * hand and use the Scheme value to choose which per-scheme map to run through context.Mapper.
 * Those per-scheme maps must therefore be registered in the same mapper configuration.
 */
using AI.Domain.ExternalAuth;
using AI.Domain.ExternalAuth.Enums;
using AI.Enterprise.Contracts.ServicesSettings.ExternalAuth;
using AI.Enterprise.Contracts.ServicesSettings.ExternalAuth.Constants;
using AI.Enterprise.Models.ExternalAuth;
using AutoMapper;

namespace AI.Enterprise.Mappings.Auth;

public class AuthProviderSettingsMappingProfile : Profile
{
	public AuthProviderSettingsMappingProfile()
	{
		AllowNullCollections = true;

		CreateMap<LdapConfigurationSettings, LdapSettings>()
			.ReverseMap();

		// A null certificate stays null, while non-null text must be valid Base64 or
		// Convert.FromBase64String throws a FormatException. The ForMember calls after ReverseMap
		// apply to the Saml2Settings-to-configuration direction, where the bytes are encoded back
		// to Base64 text.
		CreateMap<Saml2ConfigurationSettings, Saml2Settings>()
			.ForMember(x => x.SigningCertificateFile, opt => opt.MapFrom(x => x.SigningCertificateFile != null 
				? Convert.FromBase64String(x.SigningCertificateFile) :
				null))
			.ForMember(x => x.SignatureValidationCertificateFile, opt => opt.MapFrom(x => x.SignatureValidationCertificateFile != null
				? Convert.FromBase64String(x.SignatureValidationCertificateFile)
				: null))
			.ForMember(x => x.SignatureAlgorithm, opt => opt.MapFrom(x => AuthConstantsContainer.MapSignAlgorithm(x.SignatureAlgorithm)))
			.ForMember(x => x.NameIdPolicy, opt => opt.MapFrom(x => AuthConstantsContainer.MapNameIdPolicy(x.NameIdPolicy)))
			.ReverseMap()
			.ForMember(x => x.SigningCertificateFile, opt => opt.MapFrom(x => x.SigningCertificateFile != null
				? Convert.ToBase64String(x.SigningCertificateFile)
				: null))
			.ForMember(x => x.SignatureValidationCertificateFile, opt => opt.MapFrom(x => x.SignatureValidationCertificateFile != null
				? Convert.ToBase64String(x.SignatureValidationCertificateFile)
				: null))
			.ForMember(x => x.SignatureAlgorithm, opt => opt.MapFrom(x => AuthConstantsContainer.MapSignAlgorithm(x.SignatureAlgorithm)))
			.ForMember(x => x.NameIdPolicy, opt => opt.MapFrom(x => AuthConstantsContainer.MapNameIdPolicy(x.NameIdPolicy)));

		// Response mode and response type pass through the same-named converter methods in each
		// direction, and every other member maps by name.
		CreateMap<OpenIdConfigurationSettings, OpenIdSettings>()
			.ForMember(x => x.ResponseMode, opt => opt.MapFrom(x => OpenIdResponseConstantsContainer.MapResponseMode(x.ResponseMode)))
			.ForMember(x => x.ResponseType, opt => opt.MapFrom(x => OpenIdResponseConstantsContainer.MapResponseType(x.ResponseType)))
			.ReverseMap()
			.ForMember(x => x.ResponseMode, opt => opt.MapFrom(x => OpenIdResponseConstantsContainer.MapResponseMode(x.ResponseMode)))
			.ForMember(x => x.ResponseType, opt => opt.MapFrom(x => OpenIdResponseConstantsContainer.MapResponseType(x.ResponseType)));

		CreateMap<LdapSettings, LdapSettingsModel>()
			.ReverseMap();

		CreateMap<OpenIdSettings, OpenIdSettingsModel>()
			.ReverseMap();

		CreateMap<Saml2SettingsModel, Saml2Settings>()
			.ReverseMap();

		// Maps API models straight to stored SAML configuration, bypassing the domain layer, with
		// the algorithm and name-ID policy converted both ways.
		CreateMap<Saml2SettingsModel, Saml2ConfigurationSettings>()
			.ForMember(x => x.SignatureAlgorithm, opt => opt.MapFrom(x => AuthConstantsContainer.MapSignAlgorithm(x.SignatureAlgorithm)))
			.ForMember(x => x.NameIdPolicy, opt => opt.MapFrom(x => AuthConstantsContainer.MapNameIdPolicy(x.NameIdPolicy)))
			.ReverseMap()
			.ForMember(x => x.SignatureAlgorithm, opt => opt.MapFrom(x => AuthConstantsContainer.MapSignAlgorithm(x.SignatureAlgorithm)))
			.ForMember(x => x.NameIdPolicy, opt => opt.MapFrom(x => AuthConstantsContainer.MapNameIdPolicy(x.NameIdPolicy)));

		// ConstructUsing produces the whole result, and ForAllMembers(Ignore) stops AutoMapper
		// from afterwards overwriting members by name, so the values set here are final.
		CreateMap<AuthProvider, AuthProviderSettingsModel>()
			.ConstructUsing((p, context) =>
			{
				var model = new AuthProviderSettingsModel
				{
					Id = p.Id,
					Name = p.Name,
					Scheme = p.Scheme,
					Enabled = p.Enabled,
				};

				// Only the settings property that matches the scheme is filled. For example,
				// Scheme Ldap sets LdapSettings and leaves OpenIdSettings and Saml2Settings
				// unassigned, and a scheme outside these three cases fills none of them.
				switch (p.Scheme)
				{
					case AuthProviderScheme.OpenId:
						model.OpenIdSettings = context.Mapper.Map<OpenIdSettingsModel>(p.Settings);
						break;
					case AuthProviderScheme.Ldap:
						model.LdapSettings = context.Mapper.Map<LdapSettingsModel>(p.Settings);
						break;
					case AuthProviderScheme.Saml2:
						model.Saml2Settings = context.Mapper.Map<Saml2SettingsModel>(p.Settings);
						break;
				}

				// User and role mappings are mapped through separate collection maps, whatever the
				// scheme.
				model.UserMappings = context.Mapper.Map<IReadOnlyCollection<UserMappingModel>>(p.UserMappings);
				model.RoleMappings = context.Mapper.Map<IReadOnlyCollection<RoleMappingModel>>(p.RoleMappings);

				return model;
			})
			.ForAllMembers(x => x.Ignore());

		// Reads the settings object that matches Scheme. For example, Scheme Saml2 maps
		// Saml2Settings and ignores the other two model properties. Id is not copied in this
		// direction.
		CreateMap<AuthProviderSettingsBaseModel, AuthProvider>()
			.ConstructUsing((p, context) =>
			{
				var model = new AuthProvider
				{
					Name = p.Name,
					Scheme = p.Scheme,
					Enabled = p.Enabled
				};

				// The default arm assigns model.Settings to itself, so an unlisted scheme keeps
				// the value the initializer left there.
				model.Settings = p.Scheme switch
				{
					AuthProviderScheme.OpenId => context.Mapper.Map<OpenIdSettings>(p.OpenIdSettings),
					AuthProviderScheme.Ldap => context.Mapper.Map<LdapSettings>(p.LdapSettings),
					AuthProviderScheme.Saml2 => context.Mapper.Map<Saml2Settings>(p.Saml2Settings),
					_ => model.Settings,
				};
				model.UserMappings = context.Mapper.Map<IReadOnlyCollection<UserMapping>>(p.UserMappings);
				model.RoleMappings = context.Mapper.Map<IReadOnlyCollection<RoleMapping>>(p.RoleMappings);

				return model;
			})
			.ForAllMembers(x => x.Ignore());

		// Builds the stored form from the domain object. Only Id, Name, Scheme, Enabled and the
		// scheme's settings are written, and user and role mappings are not carried over.
		CreateMap<AuthProvider, AuthProviderConfigurationSettings>()
			.ConstructUsing((p, context) =>
			{
				var model = new AuthProviderConfigurationSettings
				{
					Name = p.Name,
					Scheme = p.Scheme,
					Enabled = p.Enabled,
					Id = p.Id
				};

				model.Settings = p.Scheme switch
				{
					AuthProviderScheme.OpenId => context.Mapper.Map<OpenIdConfigurationSettings>(p.Settings),
					AuthProviderScheme.Ldap => context.Mapper.Map<LdapConfigurationSettings>(p.Settings),
					AuthProviderScheme.Saml2 => context.Mapper.Map<Saml2ConfigurationSettings>(p.Settings),
					_ => model.Settings
				};

				return model;
			})
			.ForAllMembers(x => x.Ignore());

		// Mirrors the map above to rebuild the domain object from stored configuration, again
		// choosing the settings type by Scheme.
		CreateMap<AuthProviderConfigurationSettings, AuthProvider>()
			.ConstructUsing((p, context) =>
			{
				var model = new AuthProvider
				{
					Name = p.Name,
					Scheme = p.Scheme,
					Enabled = p.Enabled,
					Id = p.Id
				};

				model.Settings = p.Scheme switch
				{
					AuthProviderScheme.OpenId => context.Mapper.Map<OpenIdSettings>(p.Settings),
					AuthProviderScheme.Ldap => context.Mapper.Map<LdapSettings>(p.Settings),
					AuthProviderScheme.Saml2 => context.Mapper.Map<Saml2Settings>(p.Settings),
					_ => model.Settings
				};

				return model;
			})
			.ForAllMembers(x => x.Ignore());
	}
}
