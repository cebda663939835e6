/*
 * Scan job settings. ScanSettings keeps every value once and is read and written both by its own
 * members and through its sections (Common, PmTaint, BlackBox, Java, DotNet), which are the object
 * itself seen through a section interface.
 */
using AI.Domain.ScanSettings.BlackBox;
using Messages.AI2;
using Messages.DataContracts.Enums;
using Messages.DataContracts.PmTaint;
using Messages.DataContracts.ScanSettings.Abstract;
using Messages.DataContracts.ScanSettings.Common.DotNet;
using Messages.DataContracts.ScanSettings.Common.Java;
using Messages.DataContracts.ScanSettings.PmTaint;

namespace Messages.DataContracts.ScanSettings
{
    /// <remarks>
    /// IScanSettings is listed after IBlackBoxSettings: AutoMapper looks a map up by the
    /// destination object's type and then its interfaces in this order, and the converter from
    /// the dynamic-scan model maps onto this object as IBlackBoxSettings, which must not resolve
    /// to the converter's own model-to-IScanSettings map.
    /// </remarks>
    public class ScanSettings : ICommonSettings, IPmTaintSettings, IBlackBoxSettings, IJavaSettings, ICSharpSettings, IScanSettings
    {
        /// <summary>
        /// Each section returns this same object cast to an interface, so there is no copy and no
        /// null. For example, settings.BlackBox.Site = x sets settings.Site, and SetDefaults
        /// writing through BlackBox fills ScanSettings.Authentication.
        /// </summary>
        public ICommonSettings Common => this;
        public IPmTaintSettings PmTaint => this;
        public IBlackBoxSettings BlackBox => this;
        public IJavaSettings Java => this;
        public ICSharpSettings DotNet => this;

        public string? Name { get; set; }
        public ProgrammingLanguage ProgrammingLanguage { get; set; }
        /// <summary>
        /// One property serves both ICommonSettings.ScanAppType and IBlackBoxSettings.ScanAppType.
        /// Assigning it through either section replaces the whole flags value seen by the other.
        /// </summary>
        public ScanAppType ScanAppType { get; set; }
        public string? CustomParameters { get; set; }
        public bool UseSastRules { get; set; }
        public bool UseCustomPmRules { get; set; }
        public bool UseSecurityPolicies { get; set; }
        public bool SkipGitIgnoreFiles { get; set; }
        public bool IsUsePublicAnalysisMethod { get; set; }
        public bool IsDownloadDependencies { get; set; }
        public ReportMailSenderParameters? ReportMailSenderParameters { get; set; }
        public bool SendEmailWithReportsAfterScan { get; set; }
        public SourceSettings? SourceSettings { get; set; }
        public SourceControlSettings? SourceControlSettings { get; set; }

        /// <summary>
        /// FromScanAppType reads these two switches together with the flags. With flags
        /// ScaOnCore|Fingerprint (12), taint on and PM off, CSharp gives [OralceJava, Components]
        /// because its own type is SourceCode, which is not set. Java gives [Code, Components].
        /// </summary>
        public bool UseTaintAnalysis { get; set; }
        public bool UsePmAnalysis { get; set; }

        public string? JavaParameters { get; set; }
        public bool IsUnpackUserPackages { get; set; }
        public string? UserPackagePrefixes { get; set; }
        public JavaVersion JavaVersion { get; set; }

        public DotNetProjectType ProjectType { get; set; }
        public string? SolutionFile { get; set; }

        public string? Site { get; set; }
        /// <summary>
        /// Kept apart from Site and Authentication. SetDefaults touches neither this nor
        /// AutocheckAuthentication, so on a defaulted object both stay as they were.
        /// </summary>
        public string? AutocheckSite { get; set; }
        public bool SslCheck { get; set; }
        public string? Level { get; set; }
        public string? ScanScope { get; set; }
        /// <summary>
        /// Each header is a string array, and its length is not fixed by this type.
        /// </summary>
        public List<string[]>? CustomHeaders { get; set; }
        public BlackBoxAuthentication? Authentication { get; set; }
        public BlackBoxAuthentication? AutocheckAuthentication { get; set; }
        public BlackBoxProxySettings? ProxySettings { get; set; }
        public bool RunAutocheckAfterScan { get; set; }
        public IReadOnlyCollection<BlackBoxAddress>? WhiteListedAddresses { get; set; }
        public IReadOnlyCollection<BlackBoxAddress>? BlackListedAddresses { get; set; }
    }

    public static class ScanSettingsDefaults
    {
        /// <summary>
        /// Gives the dynamic-scan parts their empty objects (a login item with its credentials, a
        /// proxy, header and address lists), so that readers can walk them without null checks.
        /// </summary>
        public static IScanSettings SetDefaults(IScanSettings settings)
        {
            // Works only through settings.BlackBox and overwrites whatever these five properties
            // held. BlackBoxSettingsModelToScanSettingsConverter calls it only when it has no
            // destination and builds a new ScanSettings.
            var blackBox = settings.BlackBox;
            blackBox.Authentication = new BlackBoxAuthentication { AuthItem = new AuthenticationItem() };
            blackBox.ProxySettings = new BlackBoxProxySettings();
            blackBox.CustomHeaders = new List<string[]>();
            // Array.Empty hands out one shared zero-length array, which suits a read-only
            // collection property.
            blackBox.WhiteListedAddresses = Array.Empty<BlackBoxAddress>();
            blackBox.BlackListedAddresses = Array.Empty<BlackBoxAddress>();
            return settings;
        }
    }

    public class SourceSettings
    {
        public string? ProjectPath { get; set; }
    }

    public class SourceControlSettings
    {
        public string? Url { get; set; }
    }

    public class UpdaterInfo
    {
        public string? Version { get; set; }
    }
}

namespace Messages.DataContracts.ScanSettings.Abstract
{
    /// <summary>
    /// BlackBox is all that SetDefaults and the model converter need from a settings object.
    /// </summary>
    public interface IScanSettings
    {
        IBlackBoxSettings BlackBox { get; }
    }

    public interface ICommonSettings
    {
        ScanAppType ScanAppType { get; set; }
    }

    /// <summary>
    /// Also declares ScanAppType, so a mapping that writes to this section can set the scan type
    /// flags.
    /// </summary>
    public interface IBlackBoxSettings
    {
        ScanAppType ScanAppType { get; set; }
        string? Site { get; set; }
        string? AutocheckSite { get; set; }
        bool SslCheck { get; set; }
        string? Level { get; set; }
        string? ScanScope { get; set; }
        List<string[]>? CustomHeaders { get; set; }
        BlackBoxAuthentication? Authentication { get; set; }
        BlackBoxAuthentication? AutocheckAuthentication { get; set; }
        BlackBoxProxySettings? ProxySettings { get; set; }
        bool RunAutocheckAfterScan { get; set; }
        IReadOnlyCollection<BlackBoxAddress>? WhiteListedAddresses { get; set; }
        IReadOnlyCollection<BlackBoxAddress>? BlackListedAddresses { get; set; }
    }

    public interface IJavaSettings
    {
        string? JavaParameters { get; set; }
        bool IsUnpackUserPackages { get; set; }
        string? UserPackagePrefixes { get; set; }
        JavaVersion JavaVersion { get; set; }
    }

    public interface ICSharpSettings
    {
        DotNetProjectType ProjectType { get; set; }
        string? SolutionFile { get; set; }
    }
}

namespace Messages.DataContracts.ScanSettings.PmTaint
{
    public interface IPmTaintSettings
    {
        bool UseTaintAnalysis { get; set; }
        bool UsePmAnalysis { get; set; }
    }
}

namespace Messages.DataContracts.ScanSettings.Common.DotNet
{
    /// <summary>
    /// None is the zero member and is the value of any unset ProjectType.
    /// </summary>
    public enum DotNetProjectType
    {
        None,
        Solution,
        WebSite
    }
}

namespace Messages.DataContracts.ScanSettings.Common.Java
{
    /// <summary>
    /// Java8 is the zero member and is the value of any unset JavaVersion.
    /// </summary>
    public enum JavaVersion
    {
        Java8,
        Java11
    }
}
