/*
 * Checks how the project settings file, its previous format, the scan settings contract and the
 * web models convert into one another, with each conversion going through All.Map from the
 * statically imported Mappers. Each test builds a file, settings object or login section, maps it
 * one or more ways, and compares chosen fields as tuples or sequences. Several tests change the
 * same source object between map calls, so the order of mapping and mutation decides which values
 * each result sees. JavaFile gives each test that uses it a new, fully filled Java file, so tests
 * don't share state.
 */
using AI.Domain.ScanSettings.BlackBox.Enums;
using AI.Domain.ScanSettings.Enums;
using AI.Domain.SettingsFile;
using AI.Domain.ScanSettings.BlackBox;
using AI.Enterprise.Models.ProjectWizard;
using AI.Enterprise.Models.Scan.Settings;
using AI.Enterprise.Models.Scan.Settings.BlackBox;
using Messages.AI2;
using Messages.DataContracts.Enums;
using Messages.DataContracts.PmTaint;
using Messages.DataContracts.ScanSettings;
using Xunit;
using static Security.Tests.Mappers;

namespace Security.Tests;

public class AiprojSettingsFileMapperProfileTests
{
    /// <summary>
    /// Builds a new instance on each call, so a test can reassign ScanModules or BlackBoxSettings
    /// without affecting another test. The dynamic section fills form login, proxy, two headers and
    /// two allowed addresses, and leaves the blocked list unset.
    /// </summary>
    private static AiprojSettingsFile JavaFile() => new()
    {
        ProjectName = "shop",
        ProgrammingLanguage = ProgrammingLanguageGroup.Java,
        ScanModules = [ScanModuleType.Code, ScanModuleType.SecurityMisconfigurations, ScanModuleType.DynamicCodeAnalysis],
        CustomParameters = "-v",
        UsePublicAnalysisMethod = true,
        DownloadDependencies = true,
        JavaSettings = new JavaSettingsFile { Parameters = "-Xmx2g", UnpackUserPackages = true, UserPackagePrefixes = "com.shop" },
        BlackBoxSettings = new BlackBoxSettingsFile
        {
            Site = "https://shop", Level = "Normal", SslCheck = true,
            AdditionalHttpHeaders = [new HttpHeader { Key = "X-Token", Value = "abc" }, new HttpHeader { Key = "X-Env", Value = "test" }],
            Authentication = new BlackBoxAuthenticationSettingsFile
            {
                Type = AuthType.Form,
                Form = new BlackBoxFormAuthenticationSettingsFile { LoginKey = "user", Login = "admin", PasswordKey = "pass", Password = "secret", FormAddress = "https://shop/login" },
            },
            ProxySettings = new BlackBoxProxySettingsFile { Enabled = true, Host = "proxy", Port = 8080, Login = "p" },
            WhiteListedAddresses = [new BlackBoxAddressSettingsFile { Address = "https://shop/api" }, new BlackBoxAddressSettingsFile { Address = "https://shop/app" }],
        },
        MailingProjectSettings = new MailingProjectSettingsFile { Enabled = true, EmailRecipients = ["dev@shop", "sec@shop"] },
    };

    [Fact]
    public void A_file_becomes_scan_settings_and_survives_the_round_trip()
    {
        var file = JavaFile();

        // The file is mapped to ScanSettings, and that result is mapped back to a file, so the
        // second half of the test checks the full round trip rather than a copy of the input.
        var settings = All.Map<ScanSettings>(file);
        var back = All.Map<AiprojSettingsFile>(settings);

        // With the modules Code, SecurityMisconfigurations and DynamicCodeAnalysis, the expected
        // flags combine TaintAnalysis and AutoCheck, and both analysis switches come out true.
        Assert.Equal(("shop", ProgrammingLanguage.Java, ScanAppType.TaintAnalysis | ScanAppType.AutoCheck, true, true, "-Xmx2g", true),
            (settings.Name, settings.ProgrammingLanguage, settings.ScanAppType, settings.UseTaintAnalysis, settings.UsePmAnalysis, settings.JavaParameters, settings.IsDownloadDependencies));
        // LoginKey becomes the credential's Name and Login its Value, the proxy Login becomes
        // Username, and the two recipients are joined with a bare comma.
        Assert.Equal(("https://shop", "user", "admin", "proxy", "p", "dev@shop,sec@shop", true),
            (settings.Site, settings.Authentication!.AuthItem!.Credentials.Login.Name, settings.Authentication.AuthItem.Credentials.Login.Value, settings.ProxySettings!.Host, settings.ProxySettings.Username, settings.ReportMailSenderParameters!.EmailRecipients, settings.SendEmailWithReportsAfterScan));
        Assert.Equal(["https://shop/api", "https://shop/app"], settings.WhiteListedAddresses!.Select(x => x.Address));
        // Headers become key/value pairs in their original order, so index 1 holds the second
        // header.
        Assert.Equal(["X-Env", "test"], settings.CustomHeaders![1]);
        // The file sets no blocked addresses, but the mapped list is expected to be empty rather
        // than null.
        Assert.Empty(settings.BlackListedAddresses!);

        // Mapping back stamps version 1.1 and fills only the Java section, because the language
        // group is Java.
        Assert.Equal((new Version(1, 1), ProgrammingLanguageGroup.Java, "-Xmx2g", (DotNetSettingsFile?)null), (back.Version, back.ProgrammingLanguage, back.JavaSettings!.Parameters, back.DotNetSettings));
        Assert.Equal(file.ScanModules, back.ScanModules);
        Assert.Equal(file.MailingProjectSettings!.EmailRecipients, back.MailingProjectSettings!.EmailRecipients);
        // The password and the proxy port survive the trip through ScanSettings, although they are
        // not asserted on the intermediate object.
        Assert.Equal(("https://shop", "admin", "secret", "proxy", 8080), (back.BlackBoxSettings!.Site, back.BlackBoxSettings.Authentication!.Form!.Login, back.BlackBoxSettings.Authentication.Form.Password, back.BlackBoxSettings.ProxySettings!.Host, back.BlackBoxSettings.ProxySettings.Port!.Value));
        Assert.Equal(file.BlackBoxSettings!.AdditionalHttpHeaders!.Select(x => (x.Key, x.Value)), back.BlackBoxSettings.AdditionalHttpHeaders!.Select(x => (x.Key, x.Value)));
        Assert.Equal(["https://shop/api", "https://shop/app"], back.BlackBoxSettings.WhiteListedAddresses!.Select(x => x.Address));
    }

    [Fact]
    public void The_language_picks_the_file_section_and_the_dynamic_section_needs_its_scan()
    {
        // The cast suggests SetDefaults returns a wider type than ScanSettings; the defaults give
        // every mapping below the same starting values.
        var settings = (ScanSettings)ScanSettingsDefaults.SetDefaults(new ScanSettings());
        settings.ScanAppType = ScanAppType.SourceCode;
        settings.SolutionFile = "shop.sln";
        // The blank entry and the spaces around each address test the split: the result keeps only
        // the trimmed, non-empty addresses.
        settings.ReportMailSenderParameters = new ReportMailSenderParameters { EmailRecipients = " dev@shop, ,sec@shop " };

        // The same settings object is reused, and each language is set just before it is mapped.
        // ToArray runs every mapping at this point, so none of them sees RunAutocheckAfterScan set
        // on the next line.
        var files = new[] { ProgrammingLanguage.DotNet, ProgrammingLanguage.CPlusPlus, ProgrammingLanguage.JavaScript, ProgrammingLanguage.Typescript, ProgrammingLanguage.Java, ProgrammingLanguage.CSharp }
            .Select(language => { settings.ProgrammingLanguage = language; return All.Map<AiprojSettingsFile>(settings); }).ToArray();
        settings.RunAutocheckAfterScan = true;

        // DotNet, CPlusPlus, JavaScript and Typescript all carry the solution file, while Java and
        // CSharp do not.
        Assert.Equal([true, true, true, true, false, false], files.Select(x => x.DotNetSettings?.SolutionFile == "shop.sln"));
        // Only Java gets a Java section, so CSharp gets neither of the sections checked here.
        Assert.Equal([false, false, false, false, true, false], files.Select(x => x.JavaSettings != null));
        // With only SourceCode chosen and no autocheck, no dynamic section is written for any
        // language.
        Assert.All(files, x => Assert.Null(x.BlackBoxSettings));
        Assert.Equal(["dev@shop", "sec@shop"], files[0].MailingProjectSettings!.EmailRecipients);
        // The same object, now with RunAutocheckAfterScan set, does produce a dynamic section.
        Assert.NotNull(All.Map<AiprojSettingsFile>(settings).BlackBoxSettings);
    }

    [Fact]
    public void Web_models_take_the_white_box_switches_mailing_and_dynamic_scan_from_the_file()
    {
        var file = JavaFile();
        // These modules exclude DynamicCodeAnalysis and Components, so the dynamic model should be
        // inactive and the component search off.
        file.ScanModules = [ScanModuleType.Code, ScanModuleType.OralceJava, ScanModuleType.HiddenFileCheck];

        // Both models are mapped before the modules are replaced on the following line, which is
        // why they differ from the active mapping.
        var model = All.Map<ProjectSettingsModel>(file);
        var extended = All.Map<ExtendedProjectSettingsModel>(file);
        file.ScanModules = [ScanModuleType.DynamicCodeAnalysis, ScanModuleType.Components];
        var active = All.Map<ExtendedProjectSettingsModel>(file);

        var white = model.WhiteBoxSettings;
        // The order of the white-box switches is source code, pattern matching, data flow,
        // configuration flaws, components; this module list turns on every switch except pattern
        // matching and components.
        Assert.Equal((true, false, true, true, false), (white.SearchForVulnerableSourceCodeEnabled, white.PatternMatchingEnabled, white.DataFlowAnalysisEnabled, white.SearchForConfigurationFlawsEnabled, white.SearchForVulnerableComponentsEnabled));
        // CustomParameters maps to LaunchParameters, and UsePublicAnalysisMethod maps to
        // UseAvailablePublicAndProtectedMethods.
        Assert.Equal(("shop", ProgrammingLanguageGroup.Java, "-v", true, true), (model.ProjectName, model.ProgrammingLanguageGroup, model.LaunchParameters, model.UseAvailablePublicAndProtectedMethods, model.ReportAfterScan!.Enabled));
        Assert.Equal(["dev@shop", "sec@shop"], model.ReportAfterScan.EmailRecipients);
        // The dynamic section is still copied into the model, with its site and active proxy, even
        // though IsActive is false.
        Assert.Equal((false, "shop", "https://shop", true, "proxy"), (extended.BlackBoxSettings!.IsActive, extended.CommonSettings!.ProjectName, extended.BlackBoxSettings.Site, extended.BlackBoxSettings.ProxySettings!.IsActive, extended.BlackBoxSettings.ProxySettings.Host));
        Assert.Equal((true, "admin"), (active.BlackBoxSettings!.IsActive, active.BlackBoxSettings.Authentication!.Form!.Login));
        Assert.True(active.CommonSettings!.WhiteBoxSettings.SearchForVulnerableComponentsEnabled);
        // The modules DynamicCodeAnalysis and Components produce exactly AutoCheck and Fingerprint
        // in the scan type.
        Assert.Equal(ScanAppType.AutoCheck | ScanAppType.Fingerprint, All.Map<ScanSettings>(file).ScanAppType);
    }

    [Fact]
    public void The_dynamic_scan_model_comes_from_the_converter_also_without_a_section()
    {
        var file = JavaFile();

        // The first model is taken while the file still has its dynamic section and
        // DynamicCodeAnalysis in its modules.
        var model = All.Map<BlackBoxSettingsModel>(file);
        file.BlackBoxSettings = null;
        // Even without a section, the mapping returns a model, whose activity comes from the
        // modules alone and whose site is null.
        var bare = All.Map<BlackBoxSettingsModel>(file);
        // The modules are changed only after both mappings, so only the last map call sees them.
        file.ScanModules = [ScanModuleType.Code];

        Assert.Equal((true, "https://shop", true, "Normal", AuthType.Form, "admin", 8080), (model.IsActive, model.Site, model.SslCheck, model.Level, model.Authentication!.Type, model.Authentication.Form!.Login, model.ProxySettings!.Port));
        Assert.Equal([("X-Token", "abc"), ("X-Env", "test")], model.AdditionalHttpHeaders!.Select(x => (x.Key, x.Value)));
        Assert.Equal(2, model.WhiteListedAddresses!.Count);
        Assert.Equal((true, (string?)null), (bare.IsActive, bare.Site));
        Assert.False(All.Map<BlackBoxSettingsModel>(file).IsActive);
    }

    [Fact]
    public void A_scan_settings_model_becomes_a_file()
    {
        // The model is built by way of ScanSettings, so every field starts from the Java file's
        // values.
        var model = All.Map<ScanSettingsModel>(All.Map<ScanSettings>(JavaFile()));
        // The spaces and the trailing comma test the split: the trailing comma must not leave an
        // empty recipient.
        model.ReportEmailRecipients = "dev@shop , sec@shop,";

        var file = All.Map<AiprojSettingsFile>(model);

        Assert.Equal(("shop", ProgrammingLanguageGroup.Java, new Version(1, 1), "-Xmx2g", "https://shop", "admin", true), (file.ProjectName, file.ProgrammingLanguage, file.Version, file.JavaSettings!.Parameters, file.BlackBoxSettings!.Site, file.BlackBoxSettings.Authentication!.Form!.Login, file.BlackBoxSettings.ProxySettings!.Enabled));
        Assert.Equal(model.ScanModules, file.ScanModules);
        Assert.Equal(["dev@shop", "sec@shop"], file.MailingProjectSettings!.EmailRecipients);
    }

    [Fact]
    public void Login_sections_map_both_ways_for_each_type()
    {
        // There is one section per login type, and each fills only the subsection that matches its
        // Type.
        BlackBoxAuthenticationSettingsFile[] sections =
        [
            new() { Type = AuthType.Form, Form = new BlackBoxFormAuthenticationSettingsFile { LoginKey = "user", Login = "admin", FormXPath = "//form", FormDetection = BlackBoxFormDetection.Static } },
            new() { Type = AuthType.Http, Http = new BlackBoxHttpAuthenticationSettingsFile { Login = "admin", Password = "pw", ValidationAddress = "https://shop/check" } },
            new() { Type = AuthType.Cookie, Cookie = new BlackBoxRawCookieAuthenticationSettingsFile { Cookie = "sid=1", ValidationAddress = "https://shop/check", ValidationTemplate = "Welcome" } },
        ];

        var logins = All.Map<BlackBoxAuthentication[]>(sections);
        var back = All.Map<BlackBoxAuthenticationSettingsFile[]>(logins);

        Assert.Equal(("user", "admin", "//form"), (logins[0].AuthItem!.Credentials.Login.Name, logins[0].AuthItem!.Credentials.Login.Value, logins[0].AuthItem!.FormXpath));
        // HTTP login has no key field, so the password credential keeps a null Name and only its
        // Value is set.
        Assert.Equal((null, "pw", "https://shop/check"), (logins[1].AuthItem!.Credentials.Password.Name, logins[1].AuthItem!.Credentials.Password.Value, logins[1].AuthItem!.TestUrl));
        // The cookie string goes into the credentials, and ValidationTemplate becomes
        // RegexpOfSuccess.
        Assert.Equal(("sid=1", "Welcome"), (logins[2].AuthItem!.Credentials.Cookie, logins[2].AuthItem!.RegexpOfSuccess));
        Assert.Equal(sections.Select(x => x.Type), back.Select(x => x.Type));
        // FormDetection is not asserted on the forward mapping, yet it comes back as Static.
        Assert.Equal(("admin", "//form", BlackBoxFormDetection.Static), (back[0].Form!.Login, back[0].Form!.FormXPath, back[0].Form!.FormDetection));
        Assert.Equal(("admin", "pw", "https://shop/check"), (back[1].Http!.Login, back[1].Http!.Password, back[1].Http!.ValidationAddress));
        Assert.Equal(("sid=1", "https://shop/check", "Welcome"), (back[2].Cookie!.Cookie, back[2].Cookie!.ValidationAddress, back[2].Cookie!.ValidationTemplate));
    }

    [Fact]
    public void A_type_without_its_section_keeps_the_type_and_none_gives_an_empty_login()
    {
        // Each section has a Type but no matching subsection.
        var missing = All.Map<BlackBoxAuthentication[]>(new[] { AuthType.Form, AuthType.Http, AuthType.Cookie }.Select(x => new BlackBoxAuthenticationSettingsFile { Type = x }).ToArray());
        // A None type with a form section attached tests that the Type, not which subsection is
        // present, decides the result.
        var none = All.Map<BlackBoxAuthentication>(new BlackBoxAuthenticationSettingsFile { Type = AuthType.None, Form = new BlackBoxFormAuthenticationSettingsFile() });

        // A login item is still created for each type, with its credential type set and its values
        // left null.
        Assert.Equal([AuthType.Form, AuthType.Http, AuthType.Cookie], missing.Select(x => x.AuthItem!.Credentials.Type));
        Assert.Equal([null, null, null], missing.Select(x => x.AuthItem!.Credentials.Login.Value));
        // None produces no login item, yet mapping back still recovers the None type.
        Assert.Null(none.AuthItem);
        Assert.Equal(AuthType.None, All.Map<BlackBoxAuthenticationSettingsFile>(none).Type);
    }

    [Fact]
    public void The_previous_file_is_upgraded_to_1_1()
    {
        // The previous format stores headers as a dictionary rather than a list of pairs, and it
        // has no mailing section or address lists.
        var previous = new PreviousSettingFile
        {
            ProjectName = "shop",
            ProgrammingLanguage = ProgrammingLanguageGroup.Java,
            ScanModules = [ScanModuleType.Code, ScanModuleType.DynamicCodeAnalysis],
            JavaSettings = new JavaPreviousSettingsFile { Parameters = "-Xmx2g" },
            BlackBoxSettings = new BlackBoxPreviousSettingsFile
            {
                Site = "https://shop", SslCheck = true, AdditionalHttpHeaders = new() { ["X-Token"] = "abc", ["X-Env"] = "test" },
                Authentication = new BlackBoxAuthenticationPreviousSettingsFile { Type = AuthType.Form, Form = new BlackBoxFormAuthenticationPreviousSettingsFile { Login = "admin" } },
                ProxySettings = new BlackBoxProxyPreviousSettingsFile { Enabled = true, Host = "proxy" },
            },
        };

        var file = All.Map<AiprojSettingsFile>(previous);
        var blackBox = file.BlackBoxSettings!;

        Assert.Equal(("shop", new Version(1, 1), "-Xmx2g", (MailingProjectSettingsFile?)null), (file.ProjectName, file.Version, file.JavaSettings!.Parameters, file.MailingProjectSettings));
        Assert.Equal(previous.ScanModules, file.ScanModules);
        Assert.Equal([("X-Token", "abc"), ("X-Env", "test")], blackBox.AdditionalHttpHeaders!.Select(x => (x.Key, x.Value)));
        // The upgraded section is expected to have SslCheck false even though the previous one set
        // it true, and both address lists are empty rather than null.
        Assert.Equal((false, 0, 0, "https://shop", true, "proxy"), (blackBox.SslCheck, blackBox.WhiteListedAddresses!.Count, blackBox.BlackListedAddresses!.Count, blackBox.Site, blackBox.ProxySettings!.Enabled, blackBox.ProxySettings.Host));
        // The previous form has no detection setting, and the upgraded one is expected to hold
        // Static.
        Assert.Equal(("admin", BlackBoxFormDetection.Static), (blackBox.Authentication!.Form!.Login, blackBox.Authentication.Form.FormDetection));
    }
}
