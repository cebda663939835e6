/*
 * Declares AutoMapper maps that move project scan settings between the saved settings file, the
 * web models and the scan job settings. Simple pairs are mapped by matching member names, and
 * ReverseMap adds the opposite direction. Renamed members are paired explicitly. Some maps hand
 * the work to converter or resolver types. The last group upgrades an older settings file into the
 * current one and stamps it as version 1.1.
 */
using AI.Domain.ScanSettings;
using AI.Domain.ScanSettings.BlackBox;
using AI.Domain.ScanSettings.BlackBox.Enums;
using AI.Domain.ScanSettings.Enums;
using AI.Domain.SettingsFile;
using AI.Enterprise.Models.Scan.Settings.BlackBox;
using AI.Enterprise.Models.Scan.Settings.BlackBox.Authentication;
using AI.Enterprise.Models.ProjectWizard;
using AI.Enterprise.Models.ProjectWizard.ProjectSettingsModelItems;
using AI.Enterprise.Models.ProjectWizard.ProjectSettingsModelItems.Source;
using AI.Enterprise.Models.Scan.Settings;
using AutoMapper;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Enums.Extensions;
using Messages.DataContracts.ScanSettings;
using Messages.DataContracts.ScanSettings.Abstract;
using Messages.DataContracts.VFS.Enums;
using System;
using System.Linq;

namespace AI.Enterprise.Mappings.Projects.SettingsFile;

/// <summary>
/// AutoMapper reads the maps when this profile is added to a mapper configuration, so every pair
/// needs a map here before it can be mapped.
/// </summary>
public class AiprojSettingsFileMapperProfile : Profile
{
    public AiprojSettingsFileMapperProfile()
    {
        // The web model takes its white-box settings from a resolver and not from a single member.
        // The source-related members and HidePathAndUser are ignored, so this map leaves them at
        // their defaults. IncludeAllDerived applies these member rules to any map whose source and
        // destination derive from this pair.
        CreateMap<AiprojSettingsFile, ProjectSettingsUpdatedModel>()
            .ForMember(dest => dest.ProgrammingLanguageGroup,
                opt => opt.MapFrom(p => p.ProgrammingLanguage))
            .ForMember(dest => dest.LaunchParameters,
                opt => opt.MapFrom(p => p.CustomParameters))
            .ForMember(dest => dest.WhiteBoxSettings,
                opt => opt.MapFrom<WhiteBoxSettingsResolver>())
            .ForMember(dest => dest.SourceType,
                opt => opt.Ignore())
            .ForMember(dest => dest.VersionControlSource,
                opt => opt.Ignore())
            .ForMember(dest => dest.LocalFilesSource,
                opt => opt.Ignore())
            .ForMember(dest => dest.HidePathAndUser,
                opt => opt.Ignore())
            .ForMember(dest => dest.UseAvailablePublicAndProtectedMethods,
                opt => opt.MapFrom(p => p.UsePublicAnalysisMethod))
        .ForMember(dest => dest.ReportAfterScan,
                opt => opt.MapFrom(p => new MailingProjectSettingsModel
                {
                    Enabled = p.MailingProjectSettings.Enabled,
                    EmailRecipients = p.MailingProjectSettings.EmailRecipients
                })).IncludeAllDerived();

        // The source update info is not stored in the file, so it is ignored rather than matched
        // by name.
        CreateMap<AiprojSettingsFile, ProjectSettingsModel>()
            .ForMember(dest => dest.SourceUpdateInfo,
                opt => opt.Ignore());

        CreateMap<JavaSettingsModel, JavaSettingsFile>().ReverseMap();
        CreateMap<DotNetSettingsModel, DotNetSettingsFile>().ReverseMap();

        CreateMap<HttpHeaderModel, HttpHeader>().ReverseMap();

        // This map has no ReverseMap, so it only converts from the model to the file.
        CreateMap<BlackBoxSettingsBaseModel, BlackBoxSettingsFile>();

        // AutoMapper builds the converter from its type through its service constructor, so the
        // converter can take constructor dependencies.
        CreateMap<AiprojSettingsFile, BlackBoxSettingsModel>().ConvertUsing(typeof(FileToBlackBoxConverter));

        CreateMap<BlackBoxAddressSettingsFile, BlackBoxAddressModel>().ReverseMap();
        CreateMap<BlackBoxAddress, BlackBoxAddressModel>().ReverseMap();

        CreateMap<BlackBoxAuthenticationFullModel, BlackBoxAuthenticationSettingsFile>().ReverseMap();

        CreateMap<BlackBoxFormAuthenticationModel, BlackBoxFormAuthenticationSettingsFile>()
            .ReverseMap();

        CreateMap<BlackBoxHttpAuthenticationModel, BlackBoxHttpAuthenticationSettingsFile>()
            .ReverseMap();

        CreateMap<BlackBoxRawCookieAuthenticationModel, BlackBoxRawCookieAuthenticationSettingsFile>()
            .ReverseMap();

        // ReverseMap also reverses this simple member rename, so Enabled maps back to IsActive.
        CreateMap<BlackBoxProxySettingsModel, BlackBoxProxySettingsFile>()
            .ForMember(p => p.Enabled, opt => opt.MapFrom(p => p.IsActive))
            .ReverseMap();

        //Core settings->File setting
        CreateMap<IJavaSettings, JavaSettingsFile>()
            .ForMember(dest => dest.Parameters, opt => opt.MapFrom(p => p.JavaParameters))
            .ForMember(dest => dest.Version, opt => opt.MapFrom(p => p.JavaVersion))
            .ForMember(dest => dest.UnpackUserPackages, opt => opt.MapFrom(p => p.IsUnpackUserPackages));

        CreateMap<ICSharpSettings, DotNetSettingsFile>();

        // Each custom header is read as an indexable pair, with item 0 as the key and item 1 as
        // the value, so ["X-Token","abc"] becomes Key X-Token and Value abc. A null header list
        // gives an empty array rather than null.
        CreateMap<IBlackBoxSettings, BlackBoxSettingsFile>()
            .ForMember(dest => dest.AdditionalHttpHeaders,
                opt => opt.MapFrom(src => src.CustomHeaders == null
                    ? new HttpHeaderModel[] { }
                    : src.CustomHeaders.Select(x => new HttpHeaderModel
                    {
                        Key = x[0],
                        Value = x[1]
                    }).ToArray()));

        // Authentication goes through a converter type and not through member matching.
        CreateMap<BlackBoxAuthentication, BlackBoxAuthenticationSettingsFile>()
            .ConvertUsing(typeof(BlackBoxAuthToSettingsFileConverter));

        CreateMap<BlackBoxProxySettings, BlackBoxProxySettingsFile>()
            .ForMember(dest => dest.Enabled, opt => opt.MapFrom(p => p.IsEnabled))
            .ForMember(dest => dest.Login, opt => opt.MapFrom(p => p.Username));


        CreateMap<ScanSettingsModel, AiprojSettingsFile>()
            .ForMember(dest => dest.JavaSettings,
                opt => opt.MapFrom(p => p.JavaSettings))
            .ForMember(dest => dest.UsePublicAnalysisMethod,
                opt => opt.MapFrom(p => p.UsePublicAnalysisMethod))
            .ForMember(dest => dest.DotNetSettings,
                opt => opt.MapFrom(p => p.DotNetSettings))
            .ForMember(dest => dest.BlackBoxSettings,
                opt => opt.MapFrom(p => p.BlackBoxSettings))
            .ForMember(dest => dest.ScanModules,
                opt => opt.MapFrom(p => p.ScanModules))
            .ForMember(dest => dest.ProgrammingLanguage,
                opt => opt.MapFrom(p => p.ProgrammingLanguage.ToProgrammingLanguageGroup()))
            .ForMember(dest => dest.CustomParameters,
                opt => opt.MapFrom(p => p.CustomParameters))
            .ForMember(dest => dest.Schema, opt => opt.Ignore())
            .ForMember(dest => dest.Version,
                opt => opt.MapFrom(_ => new Version("1.1")))
            .ForMember(dest => dest.MailingProjectSettings, opt =>
                opt.MapFrom(p => new MailingProjectSettingsFile
                {
                    EmailRecipients =
                        p.ReportEmailRecipients.Split(',', options: StringSplitOptions.RemoveEmptyEntries |
                                                                    StringSplitOptions.TrimEntries),
                    Enabled = p.SendEmailWithReportsAfterScan
                }));

        // Conversion in both directions between the file and the scan job settings is handed to
        // converter types.
        CreateMap<ScanSettings, AiprojSettingsFile>().ConvertUsing(typeof(ScanSettingsToFileConverter));
        CreateMap<AiprojSettingsFile, ScanSettings>().ConvertUsing(typeof(FileToScanSettingsConverter));

        CreateMap<BlackBoxAddress, BlackBoxAddressSettingsFile>().ReverseMap();

        CreateMap<BlackBoxAuthenticationSettingsFile, BlackBoxAuthentication>()
            .ConvertUsing(typeof(BlackBoxFileAuthToSettingsConverter));

        // The file carries no credentials id, so that member is ignored and keeps its default.
        CreateMap<BlackBoxProxySettingsFile, BlackBoxProxySettings>()
            .ForMember(dest => dest.IsEnabled, opt => opt.MapFrom(p => p.Enabled))
            .ForMember(dest => dest.Username, opt => opt.MapFrom(p => p.Login))
            .ForMember(dest => dest.CredentialsId, opt => opt.Ignore());

        // IsActive is not stored in the file, so it is ignored here. The
        // ExtendedProjectSettingsModel map sets it afterwards from the scan modules.
        CreateMap<BlackBoxSettingsFile, BlackBoxSettingsModel>()
            .ForMember(dest => dest.IsActive,
                opt => opt.Ignore());

        // CommonSettings is mapped from the whole file, so it uses whichever map AutoMapper has
        // for the file and that member's type.
        CreateMap<AiprojSettingsFile, ExtendedProjectSettingsModel>()
            .ForMember(dest => dest.IsTemp,
                opt => opt.Ignore())
            .ForMember(dest => dest.HasSources,
                opt => opt.Ignore())
            .ForMember(dest => dest.CommonSettings,
                opt => opt.MapFrom(source => source))
            .ForMember(dest => dest.BlackBoxSettings,
                opt => opt.MapFrom(source => source.BlackBoxSettings))
            .AfterMap((src, dest) =>
            {
                // The null checks let a file with no module list, or a result with no black-box
                // settings, pass through unchanged.
                if (src?.ScanModules is not null
                    && src.ScanModules.Contains(ScanModuleType.BlackBox)
                    && dest.BlackBoxSettings is not null)
                {
                    // This rule only turns IsActive on. When the black-box module is missing,
                    // IsActive keeps the value the earlier mapping left, which is the default
                    // because that member is ignored.
                    dest.BlackBoxSettings.IsActive = true;
                }
            });

        // Upgrades an older settings file. Mailing settings and custom PM rules are ignored, and
        // the result is stamped as version 1.1 like the file written from the web model.
        CreateMap<PreviousSettingFile, AiprojSettingsFile>()
            .ForMember(dest => dest.MailingProjectSettings,
                opt => opt.Ignore())
            .ForMember(dest => dest.UseCustomPmRules,
                opt => opt.Ignore())
            .ForMember(dest => dest.Version,
                opt => opt.MapFrom(_ => new Version("1.1")));

        CreateMap<JavaPreviousSettingsFile, JavaSettingsFile>();
        CreateMap<DotNetPreviousSettingsFile, DotNetSettingsFile>();

        // Old headers are copied as key and value pairs, and a null list becomes an empty array.
        // The address white and black lists are set empty and the SSL check is set false, whatever
        // the old file holds.
        CreateMap<BlackBoxPreviousSettingsFile, BlackBoxSettingsFile>()
            .ForMember(dest => dest.AdditionalHttpHeaders,
                opt => opt.MapFrom(src => src.AdditionalHttpHeaders == null
                    ? new HttpHeader[] { }
                    : src.AdditionalHttpHeaders.Select(x => new HttpHeader
                    {
                        Key = x.Key,
                        Value = x.Value
                    }).ToArray()))
            .ForMember(dest => dest.WhiteListedAddresses, opt => opt.MapFrom(_ => new BlackBoxAddressSettingsFile[] { }))
            .ForMember(dest => dest.BlackListedAddresses, opt => opt.MapFrom(_ => new BlackBoxAddressSettingsFile[] { }))
            .ForMember(dest => dest.SslCheck, opt => opt.MapFrom(_ => false));

        CreateMap<BlackBoxAuthenticationPreviousSettingsFile, BlackBoxAuthenticationSettingsFile>();
        // The upgraded form authentication always gets static form detection.
        CreateMap<BlackBoxFormAuthenticationPreviousSettingsFile, BlackBoxFormAuthenticationSettingsFile>()
            .ForMember(dest => dest.FormDetection, opt => opt.MapFrom(_ => BlackBoxFormDetection.Static));
        CreateMap<BlackBoxHttpAuthenticationPreviousSettingsFile, BlackBoxHttpAuthenticationSettingsFile>();
        CreateMap<BlackBoxRawCookieAuthenticationPreviousSettingsFile, BlackBoxRawCookieAuthenticationSettingsFile>();
        CreateMap<BlackBoxProxyPreviousSettingsFile, BlackBoxProxySettingsFile>();
    }
}
