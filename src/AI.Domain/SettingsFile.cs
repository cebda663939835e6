/*
 * The project settings file (aiproj, version 1.1) and the previous file layout that is upgraded
 * into it.
 */
using AI.Domain.ScanSettings.BlackBox.Enums;
using AI.Domain.ScanSettings.Enums;
using Messages.DataContracts.Enums;
using Messages.DataContracts.ScanSettings.Common.DotNet;
using Messages.DataContracts.ScanSettings.Common.Java;

namespace AI.Domain.SettingsFile;

public class AiprojSettingsFile
{
    public string? ProjectName { get; set; }
    public ProgrammingLanguageGroup ProgrammingLanguage { get; set; }
    /// <summary>
    /// Starts as an empty array, so a file built without modules still enumerates safely.
    /// </summary>
    public ScanModuleType[] ScanModules { get; set; } = [];
    public string? CustomParameters { get; set; }
    public bool UseSastRules { get; set; }
    public bool UseCustomPmRules { get; set; }
    public bool UseSecurityPolicies { get; set; }
    public bool SkipGitIgnoreFiles { get; set; }
    public bool UsePublicAnalysisMethod { get; set; }
    /// <summary>
    /// Nullable, so "not given" stays apart from an explicit false.
    /// </summary>
    public bool? DownloadDependencies { get; set; }
    /// <summary>
    /// Each language section is optional and stays null when the file has none.
    /// </summary>
    public DotNetSettingsFile? DotNetSettings { get; set; }
    public JavaSettingsFile? JavaSettings { get; set; }
    public BlackBoxSettingsFile? BlackBoxSettings { get; set; }
    public MailingProjectSettingsFile? MailingProjectSettings { get; set; }
    /// <summary>
    /// A System.Version that is null when the file states none; PreviousSettingFile has no such
    /// field.
    /// </summary>
    public Version? Version { get; set; }
    public string? Schema { get; set; }
}

public class DotNetSettingsFile
{
    public DotNetProjectType ProjectType { get; set; }
    public string? SolutionFile { get; set; }
}

public class JavaSettingsFile
{
    public string? Parameters { get; set; }
    public bool? UnpackUserPackages { get; set; }
    public string? UserPackagePrefixes { get; set; }
    /// <summary>
    /// Not nullable, so a missing Java version reads as the enum's zero value.
    /// </summary>
    public JavaVersion Version { get; set; }
}

public class BlackBoxSettingsFile
{
    public string? Site { get; set; }
    public bool SslCheck { get; set; }
    public string? Level { get; set; }
    public string? ScanScope { get; set; }
    /// <summary>
    /// Headers are a list of key and value pairs; the previous layout held them in a dictionary,
    /// where each key can appear only once.
    /// </summary>
    public HttpHeader[]? AdditionalHttpHeaders { get; set; }
    public BlackBoxAuthenticationSettingsFile? Authentication { get; set; }
    public BlackBoxProxySettingsFile? ProxySettings { get; set; }
    public bool RunAutocheckAfterScan { get; set; }
    /// <summary>
    /// The allow and deny address lists exist only in this layout; BlackBoxPreviousSettingsFile has
    /// neither.
    /// </summary>
    public IReadOnlyCollection<BlackBoxAddressSettingsFile>? WhiteListedAddresses { get; set; }
    public IReadOnlyCollection<BlackBoxAddressSettingsFile>? BlackListedAddresses { get; set; }
}

public class HttpHeader
{
    public string? Key { get; set; }
    public string? Value { get; set; }
}

public class BlackBoxAddressSettingsFile
{
    public string? Address { get; set; }
}

public class BlackBoxAuthenticationSettingsFile
{
    /// <summary>
    /// AuthType has one member for each of the three sections below, plus None.
    /// </summary>
    public AuthType Type { get; set; }
    public BlackBoxFormAuthenticationSettingsFile? Form { get; set; }
    public BlackBoxHttpAuthenticationSettingsFile? Http { get; set; }
    public BlackBoxRawCookieAuthenticationSettingsFile? Cookie { get; set; }
}

public class BlackBoxFormAuthenticationSettingsFile
{
    /// <summary>
    /// LoginKey and PasswordKey are the form field names, while Login and Password are the values
    /// typed into them; each key pairs with its value as one MappedAuthenticationObject.
    /// </summary>
    public string? LoginKey { get; set; }
    public string? PasswordKey { get; set; }
    public string? Login { get; set; }
    public string? Password { get; set; }
    public string? FormAddress { get; set; }
    public string? FormXPath { get; set; }
    public string? ValidationTemplate { get; set; }
    /// <summary>
    /// BlackBoxFormDetection defines only Static = 1, so an unset field holds 0, a value with no
    /// member name. The previous form layout has no such field.
    /// </summary>
    public BlackBoxFormDetection FormDetection { get; set; }
}

public class BlackBoxHttpAuthenticationSettingsFile
{
    public string? Login { get; set; }
    public string? Password { get; set; }
    public string? ValidationAddress { get; set; }
}

public class BlackBoxRawCookieAuthenticationSettingsFile
{
    public string? ValidationAddress { get; set; }
    public string? ValidationTemplate { get; set; }
    public string? Cookie { get; set; }
}

/// <summary>
/// The proxy login here is named Login, where BlackBoxProxySettings uses Username; the file also
/// has no CredentialsId field.
/// </summary>
public class BlackBoxProxySettingsFile
{
    public bool Enabled { get; set; }
    public string? Host { get; set; }
    public int? Port { get; set; }
    public string? Login { get; set; }
    public string? Password { get; set; }
}

public class MailingProjectSettingsFile
{
    public bool Enabled { get; set; }
    /// <summary>
    /// Starts empty, so a mailing section without recipients still yields an array.
    /// </summary>
    public string[] EmailRecipients { get; set; } = [];
}

/// <summary>
/// The previous layout carries only name, language, modules and the Java, .NET and black-box
/// sections; mailing, custom parameters, rule switches, version and schema have no counterpart.
/// </summary>
public class PreviousSettingFile
{
    public string? ProjectName { get; set; }
    public ProgrammingLanguageGroup ProgrammingLanguage { get; set; }
    public ScanModuleType[] ScanModules { get; set; } = [];
    public JavaPreviousSettingsFile? JavaSettings { get; set; }
    public DotNetPreviousSettingsFile? DotNetSettings { get; set; }
    public BlackBoxPreviousSettingsFile? BlackBoxSettings { get; set; }
}

public class JavaPreviousSettingsFile
{
    public string? Parameters { get; set; }
    public bool? UnpackUserPackages { get; set; }
    public string? UserPackagePrefixes { get; set; }
    public JavaVersion Version { get; set; }
}

public class DotNetPreviousSettingsFile
{
    public DotNetProjectType ProjectType { get; set; }
    public string? SolutionFile { get; set; }
}

public class BlackBoxPreviousSettingsFile
{
    public string? Site { get; set; }
    public bool SslCheck { get; set; }
    public string? Level { get; set; }
    public string? ScanScope { get; set; }
    /// <summary>
    /// Keys must be unique here, unlike the HttpHeader array of the current layout.
    /// </summary>
    public Dictionary<string, string>? AdditionalHttpHeaders { get; set; }
    public BlackBoxAuthenticationPreviousSettingsFile? Authentication { get; set; }
    public BlackBoxProxyPreviousSettingsFile? ProxySettings { get; set; }
    public bool RunAutocheckAfterScan { get; set; }
}

public class BlackBoxAuthenticationPreviousSettingsFile
{
    public AuthType Type { get; set; }
    public BlackBoxFormAuthenticationPreviousSettingsFile? Form { get; set; }
    public BlackBoxHttpAuthenticationPreviousSettingsFile? Http { get; set; }
    public BlackBoxRawCookieAuthenticationPreviousSettingsFile? Cookie { get; set; }
}

public class BlackBoxFormAuthenticationPreviousSettingsFile
{
    public string? LoginKey { get; set; }
    public string? PasswordKey { get; set; }
    public string? Login { get; set; }
    public string? Password { get; set; }
    public string? FormAddress { get; set; }
    public string? FormXPath { get; set; }
    public string? ValidationTemplate { get; set; }
}

public class BlackBoxHttpAuthenticationPreviousSettingsFile
{
    public string? Login { get; set; }
    public string? Password { get; set; }
    public string? ValidationAddress { get; set; }
}

public class BlackBoxRawCookieAuthenticationPreviousSettingsFile
{
    public string? ValidationAddress { get; set; }
    public string? ValidationTemplate { get; set; }
    public string? Cookie { get; set; }
}

public class BlackBoxProxyPreviousSettingsFile
{
    public bool Enabled { get; set; }
    public string? Host { get; set; }
    public int? Port { get; set; }
    public string? Login { get; set; }
    public string? Password { get; set; }
}
