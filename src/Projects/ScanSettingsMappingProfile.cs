/*
 * Registers AutoMapper maps that turn scan settings between the domain and message types and the
 * REST API models, mostly in both directions. The constructor calls one private method that
 * declares every map. Maps for parts such as proxy, login, address lists, headers, Java, .NET and
 * repository settings are then used by the top-level ScanSettings map for its nested members. In
 * that top-level map, preconditions and after-map steps decide which nested settings are filled,
 * depending on the language and the scan type flags. Callers need nothing beyond adding this
 * profile to a mapper configuration.
 */
using System;
using System.Linq;
using AI.Domain.ScanSettings.BlackBox;
using AI.Domain.ScanSettings.BlackBox.Enums;
using AI.Domain.ScanSettings.Enums;
using AI.Domain.SettingsFile;
using AI.Enterprise.Mappings.Converters;
using AI.Enterprise.Models.Scan.Settings;
using AI.Enterprise.Models.Scan.Settings.BlackBox;
using AI.Enterprise.Models.Scan.Settings.BlackBox.Authentication;
using AutoMapper;
using Messages.AI2;
using Messages.DataContracts.Enums;
using Messages.DataContracts.PmTaint;
using Messages.DataContracts.ScanSettings;
using Messages.DataContracts.ScanSettings.Abstract;
using Messages.Extensions;

namespace AI.Enterprise.Mappings.Projects
{
    /// <summary>
    /// An AutoMapper profile; its maps take effect once the profile is added to a mapper
    /// configuration, and they are all declared when the constructor runs.
    /// </summary>
    public class ScanSettingsMappingProfile : Profile
    {
        public ScanSettingsMappingProfile()
        {
            MapScanSettings();
           
        }

        private void MapScanSettings()
        {
            // Proxy settings map. A null password becomes an empty string and a null port becomes
            // 3128; ReverseMap adds the model-to-domain direction.
            CreateMap<BlackBoxProxySettings, BlackBoxProxySettingsModel>()
                .ForMember(x => x.IsActive, opt => opt.MapFrom(p => p.IsEnabled))
                .ForMember(x => x.Login, opt => opt.MapFrom(p => p.Username))
                .ForMember(x => x.Password, opt => opt.MapFrom(p => p.Password ?? string.Empty))
                .ForMember(x => x.Port, opt => opt.MapFrom(p => p.Port ?? 3128 /* Значение для совместимости со старой логикой */))
                .ReverseMap()
                ;

            /* в модели рест апи */
            CreateMap<BlackBoxAuthentication, BlackBoxAuthenticationFullModel>()
                .ConstructUsing((auth, context) =>
                {
                    // The whole model is built in ConstructUsing, and ForAllMembers(Ignore) stops
                    // AutoMapper from overwriting it afterwards by matching member names. A null
                    // source gives a null model.
                    if (auth == null)
                    {
                        return null;
                    }

                    var result = new BlackBoxAuthenticationFullModel();
                    
                    // Only the submodel that matches the credential type is created, so at most
                    // one of Form, Http and Cookie is set. For a type outside these three, all of
                    // them stay null, but Type is still copied below.
                    switch (auth.AuthItem.Credentials.Type)
                    {
                        case AuthType.Form:
                            // A null form password becomes an empty string. The address, XPath and
                            // success pattern are trimmed, and any that are null stay null.
                            result.Form = new BlackBoxFormAuthenticationModel
                            {
                                LoginKey = auth.AuthItem.Credentials.Login.Name,
                                PasswordKey = auth.AuthItem.Credentials.Password.Name,
                                Login = auth.AuthItem.Credentials.Login.Value,
                                Password = auth.AuthItem.Credentials.Password.Value ?? string.Empty,
                                FormAddress = auth.AuthItem.FormUrl?.Trim(),
                                FormXPath = auth.AuthItem.FormXpath?.Trim(),
                                ValidationTemplate = auth.AuthItem.RegexpOfSuccess?.Trim(),
                                FormDetection = auth.AuthItem.FormDetection
                            };
                            break;
                        case AuthType.Http:
                            // A null password becomes an empty string here too, and a null test
                            // address stays null.
                            result.Http = new BlackBoxHttpAuthenticationModel
                            {
                                Login = auth.AuthItem.Credentials.Login.Value,
                                Password = auth.AuthItem.Credentials.Password.Value ?? string.Empty,
                                ValidationAddress = auth.AuthItem.TestUrl?.Trim()
                            };
                            break;
                        case AuthType.Cookie:
                            // Cookie values are copied as they are here. The reverse map trims
                            // them.
                            result.Cookie = new BlackBoxRawCookieAuthenticationModel
                            {
                                ValidationAddress = auth.AuthItem.TestUrl,
                                ValidationTemplate = auth.AuthItem.RegexpOfSuccess,
                                Cookie = auth.AuthItem.Credentials.Cookie
                            };
                            break;
                    }

                    result.Type = auth.AuthItem.Credentials.Type;

                    return result;
                })
                .ForAllMembers(x => x.Ignore());

            // Builds the AuthenticationItem from scratch. The writes through
            // result.Credentials.Login and result.Credentials.Password need AuthenticationItem to
            // create those nested objects itself.
            CreateMap<BlackBoxAuthenticationFullModel, BlackBoxAuthentication>()
                .ForMember(dest => dest.AuthItem,
                    opt => opt.MapFrom(
                        (src, dest) =>
                        {
                            var result = new AuthenticationItem();
                            
                            // Reads only the submodel named by src.Type, so the other two may be
                            // null. For Http, the login and password names are left unset.
                            switch (src.Type)
                            {
                                case AuthType.Form:
                                    result.Credentials.Login.Name = src.Form.LoginKey;
                                    result.Credentials.Login.Value = src.Form.Login;
                                    result.Credentials.Password.Name = src.Form.PasswordKey;
                                    result.Credentials.Password.Value = src.Form.Password;
                                    result.FormUrl = src.Form.FormAddress;
                                    result.FormXpath = src.Form.FormXPath;
                                    result.RegexpOfSuccess = src.Form.ValidationTemplate;
                                    result.FormDetection = src.Form.FormDetection;
                                    break;
                                case AuthType.Http:
                                    result.Credentials.Login.Value = src.Http.Login;
                                    result.Credentials.Password.Value = src.Http.Password;
                                    result.TestUrl = src.Http.ValidationAddress;
                                    break;
                                case AuthType.Cookie:
                                    // The cookie values are trimmed in this direction only. A null
                                    // address or template stays null; a null cookie throws here.
                                    result.TestUrl = src.Cookie.ValidationAddress?.Trim();
                                    result.RegexpOfSuccess = src.Cookie.ValidationTemplate?.Trim();
                                    result.Credentials.Cookie = src.Cookie.Cookie.Trim();
                                    break;
                            }

                            // The type is set after the switch, so it is stored even when no case
                            // matched.
                            result.Credentials.Type = src.Type;

                            return result;
                        }));


            // Both address types map to and from the same API model.
            CreateMap<BlackBoxAddress, BlackBoxAddressModel>().ReverseMap();
            CreateMap<BlackBoxAddressSettingsFile, BlackBoxAddressModel>().ReverseMap();

            // Each stored header is an array whose element 0 is the key and element 1 is the
            // value. A null header list gives an empty model array. IsActive is true only when the
            // AutoCheck bit is set in ScanAppType.
            CreateMap<IBlackBoxSettings, BlackBoxSettingsModel>()
                .ForMember(dest => dest.AdditionalHttpHeaders,
                    opt => opt.MapFrom(src =>
                        src.CustomHeaders == null ? new HttpHeaderModel[] { } :
                        src.CustomHeaders
                            .Select(x => new HttpHeaderModel { Key = x[0], Value = x[1] })
                            .ToArray()))
                .ForMember(dest => dest.IsActive, opt => opt.MapFrom(src => (src.ScanAppType & Messages.DataContracts.Enums.ScanAppType.AutoCheck) == Messages.DataContracts.Enums.ScanAppType.AutoCheck))
                .ReverseMap()
                .ForMember(dest => dest.WhiteListedAddresses,
                    opt => opt.MapFrom(src => src.WhiteListedAddresses ?? Array.Empty<BlackBoxAddressModel>()))
                .ForMember(dest => dest.BlackListedAddresses,
                    opt => opt.MapFrom(src => src.BlackListedAddresses ?? Array.Empty<BlackBoxAddressModel>()))
                .ForMember(dest => dest.CustomHeaders,
                    opt => opt.MapFrom(src => src.AdditionalHttpHeaders.Select(p => new[] { p.Key, p.Value })))
                .ForMember(dest => dest.AutocheckSite,
                    opt => opt.MapFrom(src => src.Site))
                .AfterMap((src, dest) =>
                {
                    // Sets or clears only the AutoCheck bit and keeps the other bits. For example,
                    // if ScanAppType holds AutoCheck and another flag and IsActive is false, only
                    // the other flag is left.
                    dest.ScanAppType = src.IsActive
                        ? dest.ScanAppType | ScanAppType.AutoCheck
                        : dest.ScanAppType & ~ScanAppType.AutoCheck;
                });

            // Mapping this model to IScanSettings is handed entirely to the converter type, so the
            // member rules above are not used for that target.
            CreateMap<BlackBoxSettingsModel, IScanSettings>()
                .ConvertUsing(typeof(BlackBoxSettingsModelToScanSettingsConverter));

            /* Правила для черного ящика */
            CreateMap<IBlackBoxSettings, BlackBoxSettingsBaseModel>()
                .ForMember(dest => dest.AdditionalHttpHeaders,
                    opt => opt.MapFrom(src =>
                        src.CustomHeaders == null ? new HttpHeaderModel[] { } :
                        src.CustomHeaders
                            .Select(x => new HttpHeaderModel { Key = x[0], Value = x[1] })
                            .ToArray()))
                .ReverseMap()
                .ForMember(dest => dest.CustomHeaders, opt => opt.MapFrom(src => src.AdditionalHttpHeaders.Select(p => new[] { p.Key, p.Value })))
                .ForMember(dest => dest.AutocheckSite, opt => opt.MapFrom(src => src.Site))
                .ForMember(dest => dest.WhiteListedAddresses, opt => opt.MapFrom(src => src.WhiteListedAddresses ?? Array.Empty<BlackBoxAddressModel>()))
                .ForMember(dest => dest.BlackListedAddresses, opt => opt.MapFrom(src => src.BlackListedAddresses ?? Array.Empty<BlackBoxAddressModel>()))
                .ForMember(dest => dest.AutocheckAuthentication, opt => opt.MapFrom(src => src.Authentication));

            /* Правила для Java */
            CreateMap<IJavaSettings, JavaSettingsModel>()
                .ForMember(dest => dest.Parameters, opt => opt.MapFrom(src => src.JavaParameters))
                .ForMember(dest => dest.UnpackUserPackages, opt => opt.MapFrom(src => src.IsUnpackUserPackages))
                .ForMember(dest => dest.Version, opt => opt.MapFrom(src => src.JavaVersion))
                .ReverseMap();

            /* Правила для C# */
            CreateMap<ICSharpSettings, DotNetSettingsModel>().ReverseMap();

            /* Правила репозиториев */
            CreateMap<SourceControlSettings, SourceControlScanSettingsModel>();
            // VcsSettings is ignored here because the ScanSettings map fills it later from a
            // separate source property.
            CreateMap<SourceSettings, SourceScanSettingsModel>()
                .ForMember(p => p.VcsSettings, opt => opt.Ignore())
                .ReverseMap();
            
            // Forward direction. A null ReportMailSenderParameters gives an empty recipients
            // string. ScanModules is derived from the scan type flags together with the language,
            // taint and pattern-matching switches.
            CreateMap<ScanSettings, ScanSettingsModel>()
                .ForMember(dest => dest.ProjectName, opt => opt.MapFrom(src => src.Name))
                .ForMember(dest => dest.UsePublicAnalysisMethod, opt => opt.MapFrom(src => src.IsUsePublicAnalysisMethod))
                .ForMember(dest => dest.DownloadDependencies, opt => opt.MapFrom(src => src.IsDownloadDependencies))
                .ForMember(dest => dest.ReportEmailRecipients, opt => opt.MapFrom(s => s.ReportMailSenderParameters == null ? string.Empty : s.ReportMailSenderParameters.EmailRecipients))
                .ForMember(dest => dest.ScanModules, opt => opt.MapFrom(src => src.ScanAppType.FromScanAppType(src.ProgrammingLanguage, src.UseTaintAnalysis, src.UsePmAnalysis)))
                .ForMember(dest => dest.BlackBoxSettings, opt =>
                {
                    // Black-box settings are mapped only when AutoCheck is set or an autocheck run
                    // follows the scan. Otherwise BlackBoxSettings is not filled.
                    opt.PreCondition(src => (src.ScanAppType & ScanAppType.AutoCheck) == ScanAppType.AutoCheck || src.RunAutocheckAfterScan);
                    opt.MapFrom(src => src.BlackBox);
                })

                .ForMember(dest => dest.DotNetSettings, opt =>
                {
                    // .NET settings are filled only for these four languages. Java settings are
                    // filled only for Java, so at most one of the two is set.
                    opt.PreCondition(src => (src.ProgrammingLanguage == ProgrammingLanguage.CSharp || src.ProgrammingLanguage == ProgrammingLanguage.Vb || src.ProgrammingLanguage == ProgrammingLanguage.VBnet || src.ProgrammingLanguage == ProgrammingLanguage.CSharpnet));
                    opt.MapFrom(src => src.DotNet);
                })
                .ForMember(dest => dest.JavaSettings, opt =>
                {
                    opt.PreCondition(src => src.ProgrammingLanguage == ProgrammingLanguage.Java);
                    opt.MapFrom(src => src.Java);
                })
                .ForMember(dest => dest.SourceSettings, opt =>
                {
                    opt.MapFrom(src => src.SourceSettings);
                })
                .AfterMap((src, dest, context) =>
                {
                    // Runs after the members are mapped. When the source has no source settings,
                    // the repository settings are dropped and not attached anywhere else.
                    if (dest.SourceSettings != null)
                    {
                        // Uses the SourceControlSettings map declared above through the context
                        // mapper.
                        dest.SourceSettings.VcsSettings = context.Mapper.Map<SourceControlScanSettingsModel>(src.SourceControlSettings);
                    }
                })
                .ReverseMap()
                .ConstructUsing(source => (ScanSettings)ScanSettingsDefaults.SetDefaults(new ScanSettings()))
                .ForMember(dest => dest.ScanAppType, opt => opt.MapFrom(src => src.ScanModules.ToScanAppType(src.ProgrammingLanguage)))
                .ForMember(dest => dest.UsePmAnalysis, opt => opt.MapFrom((src, dest) =>
                {
                    // Pattern-matching analysis is on only when that module is selected and the
                    // scan type worked out from the modules has the ScaOnCore bit.
                    var scanAppType = src.ScanModules.ToScanAppType(src.ProgrammingLanguage);

                    return src.ScanModules.Contains(ScanModuleType.PatternMatching) && scanAppType.HasFlag(ScanAppType.ScaOnCore);
                }))
                .ForMember(dest => dest.UseTaintAnalysis, opt => opt.MapFrom((src, dest) =>
                {
                    var scanAppType = src.ScanModules.ToScanAppType(src.ProgrammingLanguage);

                    // True when the language's own scan type is exactly ScaOnCore. This decides
                    // which module turns taint analysis on.
                    var isJavaPackageLanguage = (src.ProgrammingLanguage.ToScanAppType() == ScanAppType.ScaOnCore);

                    // && binds tighter than ||, so taint needs the ScaOnCore bit and either a
                    // ScaOnCore language with Dast selected or any other language with Sca
                    // selected. For example, a non-ScaOnCore language with only Dast selected
                    // gives false.
                    return scanAppType.HasFlag(ScanAppType.ScaOnCore) && (isJavaPackageLanguage && src.ScanModules.Contains(ScanModuleType.Dast) || !isJavaPackageLanguage && src.ScanModules.Contains(ScanModuleType.Sca));
                }))
                .ForMember(dest => dest.ReportMailSenderParameters, opt => opt.MapFrom((src, dest) =>
                {
                    // Null or empty recipients give null parameters. Because the forward map turns
                    // null parameters into an empty string, a round trip keeps them null.
                    if (!string.IsNullOrEmpty(src.ReportEmailRecipients))
                    {
                        return new ReportMailSenderParameters
                        {
                            EmailRecipients = src.ReportEmailRecipients
                        };
                    }

                    return null;
                }));
        }
    }
}
