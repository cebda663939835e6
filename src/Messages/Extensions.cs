/*
 * Conversions between the scan modules that a user picks and the scan type flags of a scan job.
 * A language's own scan type is ScaOnCore (taint analysis on the core) for Java and SourceCode for
 * the others; the Code module turns on that scan type, and taint analysis needs Code on a
 * ScaOnCore language and OralceJava on any other.
 */
using AI.Domain.ScanSettings.Enums;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Enums.Extensions;
using Messages.DataContracts.PmTaint;

namespace Messages.Extensions;

public static class ScanAppTypeExtensions
{
    public static ScanAppType ToScanAppType(this ProgrammingLanguage language) =>
        language == ProgrammingLanguage.Java ? ScanAppType.ScaOnCore : ScanAppType.SourceCode;

    /// <summary>The scan type of the group's first language.</summary>
    public static ScanAppType ToScanAppType(this ProgrammingLanguageGroup group) =>
        group.ToProgrammingLanguages().First().ToScanAppType();

    public static ScanAppType ToScanAppType(this IEnumerable<ScanModuleType>? modules, ProgrammingLanguage language)
    {
        var result = ScanAppType.None;
        foreach (var module in modules ?? [])
        {
            result |= module switch
            {
                ScanModuleType.Code => language.ToScanAppType(),
                ScanModuleType.OralceJava or ScanModuleType.SecurityMisconfigurations => ScanAppType.ScaOnCore,
                ScanModuleType.Components => ScanAppType.Fingerprint,
                ScanModuleType.HiddenFileCheck => ScanAppType.Configuration,
                ScanModuleType.DynamicCodeAnalysis => ScanAppType.AutoCheck,
                _ => ScanAppType.None
            };
        }

        return result;
    }

    /// <summary>
    /// The modules that give this scan type and these taint and pattern-matching switches, in the
    /// order of ScanModuleType.
    /// </summary>
    public static ScanModuleType[] FromScanAppType(this ScanAppType scanAppType, ProgrammingLanguage language, bool useTaintAnalysis, bool usePmAnalysis)
    {
        var modules = new List<ScanModuleType>();
        var isJavaPackageLanguage = language.ToScanAppType() == ScanAppType.ScaOnCore;
        var hasCore = scanAppType.HasFlag(ScanAppType.ScaOnCore);
        if (isJavaPackageLanguage ? hasCore && useTaintAnalysis : scanAppType.HasFlag(ScanAppType.SourceCode))
            modules.Add(ScanModuleType.Code);
        if (hasCore && usePmAnalysis)
            modules.Add(ScanModuleType.SecurityMisconfigurations);
        if (!isJavaPackageLanguage && hasCore && useTaintAnalysis)
            modules.Add(ScanModuleType.OralceJava);
        if (scanAppType.HasFlag(ScanAppType.AutoCheck))
            modules.Add(ScanModuleType.DynamicCodeAnalysis);
        if (scanAppType.HasFlag(ScanAppType.Fingerprint))
            modules.Add(ScanModuleType.Components);
        if (scanAppType.HasFlag(ScanAppType.Configuration))
            modules.Add(ScanModuleType.HiddenFileCheck);
        return modules.ToArray();
    }
}
