/*
 * REST models of the scan settings and of the project wizard.
 */
using AI.Domain.ScanSettings.BlackBox.Enums;
using AI.Domain.ScanSettings.Enums;
using AI.Enterprise.Models.ProjectWizard.ProjectSettingsModelItems;
using AI.Enterprise.Models.ProjectWizard.ProjectSettingsModelItems.Source;
using AI.Enterprise.Models.Scan.Settings.BlackBox;
using AI.Enterprise.Models.Scan.Settings.BlackBox.Authentication;
using Messages.DataContracts.Enums;
using Messages.DataContracts.PmTaint;
using Messages.DataContracts.ScanSettings.Common.DotNet;
using Messages.DataContracts.ScanSettings.Common.Java;
using Messages.DataContracts.VFS.Enums;

namespace AI.Enterprise.Models.Scan.Settings
{
    /// <summary>
    /// REST form of one scan's settings. Every language-specific and dynamic-scan section is
    /// optional, and ScanModules is a list of picked modules rather than a flags value.
    /// </summary>
    public class ScanSettingsModel
    {
        public string? ProjectName { get; set; }
        public ProgrammingLanguage ProgrammingLanguage { get; set; }
        /// <summary>
        /// Starts as an empty array, so a model built without modules reads as no modules rather
        /// than null. ToScanAppType folds the list into flags using ProgrammingLanguage. For
        /// example, [Code, Components] gives ScaOnCore|Fingerprint = 8|4 = 12 for Java, and
        /// SourceCode|Fingerprint = 1|4 = 5 for CSharp. FromScanAppType turns such flags back into
        /// modules.
        /// </summary>
        public ScanModuleType[] ScanModules { get; set; } = [];
        public string? CustomParameters { get; set; }
        public bool UsePublicAnalysisMethod { get; set; }
        public bool DownloadDependencies { get; set; }
        /// <summary>Comma-separated addresses.</summary>
        public string ReportEmailRecipients { get; set; } = string.Empty;
        /// <summary>
        /// Recipients live in the comma-separated ReportEmailRecipients string above. This switch
        /// only says whether to send.
        /// </summary>
        public bool SendEmailWithReportsAfterScan { get; set; }
        /// <summary>
        /// The four section objects have no initializer and stay null until assigned, so code
        /// reading them has to test for null first.
        /// </summary>
        public JavaSettingsModel? JavaSettings { get; set; }
        public DotNetSettingsModel? DotNetSettings { get; set; }
        public BlackBoxSettingsModel? BlackBoxSettings { get; set; }
        public SourceScanSettingsModel? SourceSettings { get; set; }
    }

    /// <summary>
    /// Holds the same four values as IJavaSettings (parameters, unpack switch, package prefixes,
    /// version) under shorter names. The prefixes are kept as one string here too.
    /// </summary>
    public class JavaSettingsModel
    {
        public string? Parameters { get; set; }
        public bool UnpackUserPackages { get; set; }
        public string? UserPackagePrefixes { get; set; }
        public JavaVersion Version { get; set; }
    }

    /// <summary>
    /// Version defaults to Java8 and ProjectType to DotNetProjectType.None, the zero members of
    /// their enums.
    /// </summary>
    public class DotNetSettingsModel
    {
        public DotNetProjectType ProjectType { get; set; }
        public string? SolutionFile { get; set; }
    }

    /// <summary>
    /// Nests the path and the version-control URL in one object, while ScanSettings keeps them as
    /// two separate objects, SourceSettings and SourceControlSettings.
    /// </summary>
    public class SourceScanSettingsModel
    {
        public string? ProjectPath { get; set; }
        public SourceControlScanSettingsModel? VcsSettings { get; set; }
    }

    public class SourceControlScanSettingsModel
    {
        public string? Url { get; set; }
    }
}

namespace AI.Enterprise.Models.Scan.Settings.BlackBox
{
    /// <summary>
    /// Dynamic-scan fields shared by the active-switch model below. There is no AutocheckSite or
    /// AutocheckAuthentication here, although IBlackBoxSettings has both.
    /// </summary>
    public class BlackBoxSettingsBaseModel
    {
        public string? Site { get; set; }
        public bool SslCheck { get; set; }
        public string? Level { get; set; }
        public string? ScanScope { get; set; }
        public bool RunAutocheckAfterScan { get; set; }
        public BlackBoxAuthenticationFullModel? Authentication { get; set; }
        public BlackBoxProxySettingsModel? ProxySettings { get; set; }
        /// <summary>
        /// Headers are key/value objects here, while IBlackBoxSettings keeps them as a
        /// List&lt;string[]&gt; named CustomHeaders.
        /// </summary>
        public HttpHeaderModel[]? AdditionalHttpHeaders { get; set; }
        /// <summary>
        /// Both address lists are nullable read-only collections. Null and empty are different
        /// states that the caller must tell apart.
        /// </summary>
        public IReadOnlyCollection<BlackBoxAddressModel>? WhiteListedAddresses { get; set; }
        public IReadOnlyCollection<BlackBoxAddressModel>? BlackListedAddresses { get; set; }
    }

    /// <summary>
    /// Adds IsActive to the shared fields. BlackBoxSettingsModelToScanSettingsConverter takes this
    /// type as its source, and both ScanSettingsModel and ExtendedProjectSettingsModel carry it.
    /// </summary>
    public class BlackBoxSettingsModel : BlackBoxSettingsBaseModel
    {
        public bool IsActive { get; set; }
    }

    public class BlackBoxProxySettingsModel
    {
        public bool IsActive { get; set; }
        public string? Host { get; set; }
        /// <summary>
        /// Port is a plain int and is 0 until set. Nothing here limits its range.
        /// </summary>
        public int Port { get; set; }
        public string? Login { get; set; }
        public string? Password { get; set; }
    }

    public class BlackBoxAddressModel
    {
        public string? Address { get; set; }
    }

    public class HttpHeaderModel
    {
        public string? Key { get; set; }
        public string? Value { get; set; }
    }
}

namespace AI.Enterprise.Models.Scan.Settings.BlackBox.Authentication
{
    /// <summary>
    /// Holds one object for each of three login kinds next to Type. All three can be set at once,
    /// and nothing in this class ties Type to just one of them.
    /// </summary>
    public class BlackBoxAuthenticationFullModel
    {
        public AuthType Type { get; set; }
        public BlackBoxFormAuthenticationModel? Form { get; set; }
        public BlackBoxHttpAuthenticationModel? Http { get; set; }
        public BlackBoxRawCookieAuthenticationModel? Cookie { get; set; }
    }

    public class BlackBoxFormAuthenticationModel
    {
        public string? LoginKey { get; set; }
        public string? PasswordKey { get; set; }
        public string? Login { get; set; }
        public string? Password { get; set; }
        public string? FormAddress { get; set; }
        public string? FormXPath { get; set; }
        public string? ValidationTemplate { get; set; }
        public BlackBoxFormDetection FormDetection { get; set; }
    }

    public class BlackBoxHttpAuthenticationModel
    {
        public string? Login { get; set; }
        public string? Password { get; set; }
        public string? ValidationAddress { get; set; }
    }

    public class BlackBoxRawCookieAuthenticationModel
    {
        public string? ValidationAddress { get; set; }
        public string? ValidationTemplate { get; set; }
        public string? Cookie { get; set; }
    }
}

namespace AI.Enterprise.Models.ProjectWizard
{
    /// <summary>
    /// Project-wizard settings. WhiteBoxSettings is created with the object, while the two source
    /// objects and ReportAfterScan start out null.
    /// </summary>
    public class ProjectSettingsUpdatedModel
    {
        public string? ProjectName { get; set; }
        public ProgrammingLanguageGroup ProgrammingLanguageGroup { get; set; }
        public string? LaunchParameters { get; set; }
        public WhiteBoxSettingsModel WhiteBoxSettings { get; set; } = new();
        /// <summary>
        /// Defaults to LocalFiles, the zero member of SourceType. Both source objects can still be
        /// set whatever this says.
        /// </summary>
        public SourceType SourceType { get; set; }
        public VersionControlSourceModel? VersionControlSource { get; set; }
        public LocalFilesSourceModel? LocalFilesSource { get; set; }
        public bool HidePathAndUser { get; set; }
        public bool UseAvailablePublicAndProtectedMethods { get; set; }
        /// <summary>
        /// Keeps recipients as an array, unlike the single comma-separated string in
        /// ScanSettingsModel and ReportMailSenderParameters.
        /// </summary>
        public MailingProjectSettingsModel? ReportAfterScan { get; set; }
    }

    public class ProjectSettingsModel : ProjectSettingsUpdatedModel
    {
        public SourceUpdateInfoModel? SourceUpdateInfo { get; set; }
    }

    /// <summary>
    /// Puts the common project settings and the dynamic-scan settings side by side in one response.
    /// Either one can be null.
    /// </summary>
    public class ExtendedProjectSettingsModel
    {
        public bool IsTemp { get; set; }
        public bool HasSources { get; set; }
        public ProjectSettingsModel? CommonSettings { get; set; }
        public BlackBoxSettingsModel? BlackBoxSettings { get; set; }
    }

    public class UpdaterInfoModel
    {
        public string? Version { get; set; }
    }
}

namespace AI.Enterprise.Models.ProjectWizard.ProjectSettingsModelItems
{
    /// <summary>
    /// Five independent switches, all false in a new instance. Nothing stops any combination.
    /// </summary>
    public class WhiteBoxSettingsModel
    {
        public bool SearchForVulnerableSourceCodeEnabled { get; set; }
        public bool PatternMatchingEnabled { get; set; }
        public bool DataFlowAnalysisEnabled { get; set; }
        public bool SearchForConfigurationFlawsEnabled { get; set; }
        public bool SearchForVulnerableComponentsEnabled { get; set; }
    }

    public class MailingProjectSettingsModel
    {
        public bool Enabled { get; set; }
        /// <summary>
        /// Starts empty rather than null, so a new instance can be enumerated without a null check.
        /// </summary>
        public string[] EmailRecipients { get; set; } = [];
    }
}

namespace AI.Enterprise.Models.ProjectWizard.ProjectSettingsModelItems.Source
{
    public class VersionControlSourceModel
    {
    }

    public class LocalFilesSourceModel
    {
    }

    public class SourceUpdateInfoModel
    {
    }
}
