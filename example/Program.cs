// Builds the mapper configuration from the library's assembly, as a caller does, and maps a
// settings file, logging settings and a found vulnerability, printing each result.
using AI.Domain.ScanSettings.BlackBox.Enums;
using AI.Domain.ScanSettings.Enums;
using AI.Domain.SettingsFile;
using AI.Enterprise.Configuration;
using AI.Enterprise.Mappings.Auth;
using AI.Enterprise.Models.Issues;
using AutoMapper;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Issue;
using Messages.DataContracts.ScanSettings;

// AddMaps scans the assembly that contains AccessTokenMappingProfile and registers every
// AutoMapper Profile subclass found there, so a profile kept in another assembly would not be
// picked up by this configuration.
var configuration = new MapperConfiguration(
    cfg => cfg.AddMaps(typeof(AccessTokenMappingProfile).Assembly));
// The mapper is created from the finished configuration; each later Map call in this program goes
// through this one instance.
var mapper = configuration.CreateMapper();

// The sample file fills one language section, one form login, one allow-listed address and a
// mailing list with two recipients, so each of those mappings has data to show.
var file = new AiprojSettingsFile
{
    ProjectName = "shop",
    ProgrammingLanguage = ProgrammingLanguageGroup.Java,
    ScanModules = [ScanModuleType.Code, ScanModuleType.SecurityMisconfigurations, ScanModuleType.DynamicCodeAnalysis],
    JavaSettings = new JavaSettingsFile { Parameters = "-Xmx2g", UnpackUserPackages = true, UserPackagePrefixes = "com.shop" },
    BlackBoxSettings = new BlackBoxSettingsFile
    {
        Site = "https://shop.test",
        Level = "Normal",
        Authentication = new BlackBoxAuthenticationSettingsFile
        {
            Type = AuthType.Form,
            Form = new BlackBoxFormAuthenticationSettingsFile { LoginKey = "user", Login = "admin", PasswordKey = "pass", Password = "secret", FormAddress = "https://shop.test/login" }
        },
        WhiteListedAddresses = [new BlackBoxAddressSettingsFile { Address = "https://shop.test/api" }]
    },
    MailingProjectSettings = new MailingProjectSettingsFile { Enabled = true, EmailRecipients = ["dev@shop.test", "sec@shop.test"] }
};
// This is the settings-file to ScanSettings direction; everything printed below reads from the
// result.
var settings = mapper.Map<ScanSettings>(file);
// The null-forgiving operators only silence the compiler: if the mapping leaves Authentication or
// AuthItem null for a form login, this line throws NullReferenceException.
var credentials = settings.Authentication!.AuthItem!.Credentials;
Console.WriteLine("Settings file -> ScanSettings");
Console.WriteLine($"  Name={settings.Name} Language={settings.ProgrammingLanguage} ScanAppType={settings.ScanAppType}");
Console.WriteLine($"  UseTaintAnalysis={settings.PmTaint.UseTaintAnalysis} UsePmAnalysis={settings.PmTaint.UsePmAnalysis} JavaParameters={settings.Java.JavaParameters}");
// Login is printed as its field name and value, the pair that MappedAuthenticationObject holds.
Console.WriteLine($"  Site={settings.BlackBox.Site} Login={credentials.Type} {credentials.Login.Name}={credentials.Login.Value} WhiteList={string.Join(",", settings.WhiteListedAddresses!.Select(x => x.Address))}");
Console.WriteLine($"  Recipients={settings.ReportMailSenderParameters!.EmailRecipients}");

// Mapping the result back to the file type runs the reverse direction, so the two printouts can be
// compared field by field.
var back = mapper.Map<AiprojSettingsFile>(settings);
Console.WriteLine("ScanSettings -> settings file");
// Code and Dast share one enum value, and so do the other alias pairs, so a printed module may
// show either name.
Console.WriteLine($"  Version={back.Version} Language={back.ProgrammingLanguage} Modules={string.Join(",", back.ScanModules)}");
// The ?. chains print an empty text for any section the reverse mapping leaves null, while the !
// on MailingProjectSettings assumes that section is filled.
Console.WriteLine($"  Java={back.JavaSettings?.Parameters} Site={back.BlackBoxSettings?.Site} Login={back.BlackBoxSettings?.Authentication?.Form?.Login} Recipients={string.Join(",", back.MailingProjectSettings!.EmailRecipients)}");

// The list holds two targets of different kinds behind the empty ITargetSettings interface.
var logger = new LoggerSettings
{
    Level = LogLevel.Warn,
    Targets = [new SplunkSettings { Host = "splunk.local", Port = 8088, IsEnabled = true }, new ElasticSearchSettings { Host = "elastic.local", Port = 9200, IsStructured = true }]
};
// The full name is written because AI.Domain.Logging is not among the using directives.
var log = mapper.Map<AI.Domain.Logging.LogSettings>(logger);
Console.WriteLine("LoggerSettings -> LogSettings");
// ?. lets a target slot that stays null print as an empty host and port.
Console.WriteLine($"  Level={log.Level} Splunk={log.Splunk?.Host}:{log.Splunk?.Port} ElasticSearch={log.ElasticSearch?.Host}:{log.ElasticSearch?.Port}");

var issue = new IssueVulnerability
{
    InternalId = Guid.NewGuid(),
    IssueType = IssueType.Vulnerability,
    Type = "SQL Injection",
    VulnerableValue = "id",
    TextSegments = [new TextSegment { Line = 12, Text = "var q = \"select\" + id;" }, new TextSegment { Line = 13, Text = "db.Execute(q);" }],
    BestPlaceToFix = new BestPlaceToFix { Place = new TextSegment { Line = 12, Text = "var q = \"select\" + id;" } },
    JiraTicketLink = new AI.Domain.IssueTracker.JiraTicketLink { Key = "SEC-1", Url = "https://tracker.test/SEC-1" }
};
var view = mapper.Map<VulnerabilityFullModel>(issue);
Console.WriteLine("IssueVulnerability -> VulnerabilityFullModel");
Console.WriteLine($"  Id={view.Id} Type={view.Type} Module={view.ScanModule} Ticket={view.JiraTicketLink?.Key} BestPlaceToFix={view.BestPlaceToFix?.Line}");
// "?? []" turns a null VulnerableCode into an empty array, so the loop prints nothing rather than
// throwing.
foreach (var chunk in view.VulnerableCode ?? [])
{
    Console.WriteLine($"  {chunk.Line}: {chunk.Text}");
}
