/*
 * Type converters that the issue and scan-settings profiles hand whole conversions to.
 */
using AI.Enterprise.Models.Issue;
using AI.Enterprise.Models.Scan.Settings.BlackBox;
using AutoMapper;
using Messages.DataContracts.Issue;
using Messages.DataContracts.ScanSettings;
using Messages.DataContracts.ScanSettings.Abstract;

namespace AI.Enterprise.Mappings.Converters;

/// <summary>Copies request and response; a null source gives the destination passed in.</summary>
public class IssueExploitDataConverter : ITypeConverter<IssueExploitData, IssueExploitDataModel>
{
    public IssueExploitDataModel Convert(IssueExploitData source, IssueExploitDataModel destination, ResolutionContext context)
    {
        if (source == null)
        {
            return destination;
        }

        return new IssueExploitDataModel { Request = source.Request, Response = source.Response };
    }
}

/// <summary>
/// Writes the dynamic-scan model into the black-box section of the given settings, or of new
/// defaulted ScanSettings, through the model-to-IBlackBoxSettings map.
/// </summary>
public class BlackBoxSettingsModelToScanSettingsConverter : ITypeConverter<BlackBoxSettingsModel, IScanSettings>
{
    public IScanSettings Convert(BlackBoxSettingsModel source, IScanSettings destination, ResolutionContext context)
    {
        var settings = destination ?? ScanSettingsDefaults.SetDefaults(new ScanSettings());
        context.Mapper.Map<BlackBoxSettingsModel, IBlackBoxSettings>(source, settings.BlackBox);
        return settings;
    }
}
